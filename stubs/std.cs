// Stand-in for the C++ standard library (namespace std) as this module uses it on x86: its types,
// laid out as ../shared/NATIVE.md gives them, and the string, vector and tree members the module's
// std routines call, written from those callers on the module's native heap.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// std::string: inline characters or the heap pointer at +0, size at +16, capacity at +20.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct CppNarrowString
    {
        internal cn._Bxty _Bx;
        internal uint _Mysize;
        internal uint _Myres;
    }

    /// <summary>
    /// std::wstring: the same layout, inline up to 7 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct CppWideString
    {
        internal cm._Bxty _Bx;
        internal uint _Mysize;
        internal uint _Myres;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct cn
    {
        /// <summary>
        /// The 16-byte buffer union: inline characters, or the heap pointer as a 32-bit address.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct _Bxty
        {
            internal int _Ptr;
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct cm
    {
        /// <summary>
        /// The 16-byte buffer union: inline characters, or the heap pointer as a 32-bit address.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct _Bxty
        {
            internal int _Ptr;
        }
    }

    /// <summary>
    /// basic_streambuf: the get and put area pointers and counts, then the locale at +52.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct FileHandle { }

    /// <summary>
    /// basic_filebuf: the conversion facet at +56, the put-back slot at +60, the FILE at +76 and the
    /// saved get area at +80/+84.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 88)]
    internal struct gs
    {
        internal enum _Initfl
        {
            _Newfl,
            _Openfl,
            _Closefl
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct locale
    {
        [StructLayout(LayoutKind.Sequential, Size = 1)]
        internal struct _Locimp { }

        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct facet { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct id { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct StreamHandle { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ListHandle { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct StringHandle { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ios_base { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct codecvt_base { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cb { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Container_base0 { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Container_proxy { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Fac_node { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Facet_base { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Iterator_base12 { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Lockit { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct bf { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct bu { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct bv { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct bw { }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    internal struct bz { }

    [StructLayout(LayoutKind.Sequential, Size = 64)]
    internal struct cc { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ci { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cj { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct co { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cq { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct cr { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cs { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ct { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cu { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cw { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cx { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cy { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct cz { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct da { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct db { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct df { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ez { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fa { }

    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct ff { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fg { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fh { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct fi { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ft { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct gr { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct hi { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct hl { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct hm { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ho { }

    [StructLayout(LayoutKind.Sequential, Size = 64)]
    internal struct hp { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hq { }
}

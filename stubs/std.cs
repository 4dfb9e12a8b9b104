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
    internal struct codecvt { }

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

    /// <summary>
    /// istreambuf_iterator: the stream buffer at +0, the fetched flag at +4, the cached char at +5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct istreambuf_iterator { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct bu { }

    /// <summary>
    /// vector&lt;string&gt;: first at +0, last at +4, end of storage at +8; 24-byte elements.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct StringVector { }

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

    /// <summary>
    /// A Json object map node: left +0, parent +4, right +8, colour +12, nil flag +13, key +16, value +24.
    /// </summary>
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

    /// <summary>
    /// A tree of strings: the head node at +0, the size at +4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct hl { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct hm { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ho { }

    /// <summary>
    /// A string tree node: the links and flags as in ff, the std::string key at +16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    internal struct hp { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hq { }
}

internal partial class Module1
{
    /// <summary>
    /// Compares bytes as unsigned over the shorter length; the first difference decides, and when
    /// one is a prefix of the other the shorter is less.
    /// </summary>
    internal unsafe static int CompareBytes(sbyte* left, uint leftSize, sbyte* right, uint rightSize)
    {
        uint count = leftSize < rightSize ? leftSize : rightSize;
        for (uint i = 0u; i < count; i++)
        {
            if (*(byte*)(left + i) != *(byte*)(right + i))
            {
                return *(byte*)(left + i) < *(byte*)(right + i) ? -1 : 1;
            }
        }
        return leftSize < rightSize ? -1 : leftSize == rightSize ? 0 : 1;
    }

    internal unsafe static std.CppNarrowString* AppendChars(std.CppNarrowString* d, sbyte* p, uint n)
    {
        return (std.CppNarrowString*)ReplaceFrom(d, *(uint*)((nint)d + 16), p, n, false);
    }

    internal unsafe static std.CppNarrowString* AssignChars(std.CppNarrowString* d, sbyte* p, uint n)
    {
        return (std.CppNarrowString*)ReplaceFrom(d, 0u, p, n, false);
    }

    /// <summary>
    /// Builds a copy of value in the 24 bytes at address where.
    /// </summary>
    internal unsafe static void ConstructStringAt(uint where, std.CppNarrowString* value)
    {
        InitEmptyString((std.CppNarrowString*)where);
        AssignString((std.CppNarrowString*)where, value);
    }

    internal unsafe static std.CppWideString* AssignWideChars(std.CppWideString* d, char* p, uint n)
    {
        return (std.CppWideString*)ReplaceFrom(d, 0u, p, n, true);
    }

    /// <summary>
    /// Replaces everything from character off on with the n characters at p, which may point into
    /// d itself. Past the capacity the storage grows to the larger of (new size | 15, or 7 for wide)
    /// and capacity * 1.5, at most the maximum size; the old storage is given back after the copy.
    /// </summary>
    private unsafe static void* ReplaceFrom(void* d, uint off, void* p, uint n, bool wide)
    {
        uint unit = wide ? 2u : 1u;
        uint max = wide ? GetWideMaxSize((std.CppWideString*)d) : GetMaxSize((std.CppNarrowString*)d);
        if (n > max - off)
        {
            fixed (byte* message = StringTooLong)
            {
                ThrowLengthError((sbyte*)message);
            }
        }
        uint size = off + n;
        uint capacity = *(uint*)((nint)d + 20);
        byte* old = wide ? (byte*)GetWideData((std.CppWideString*)d) : (byte*)GetData((std.CppNarrowString*)d);
        if (size <= capacity)
        {
            System.Buffer.MemoryCopy(p, old + off * unit, (long)n * unit, (long)n * unit);
        }
        else
        {
            uint grown = size | 16u / unit - 1u;
            if (grown < capacity + capacity / 2u)
            {
                grown = capacity + capacity / 2u;
            }
            if (grown > max)
            {
                grown = max;
            }
            byte* data = wide ? (byte*)AllocateChars(null, grown + 1u) : (byte*)@new(grown + 1u);
            System.Buffer.MemoryCopy(old, data, (long)off * unit, (long)off * unit);
            System.Buffer.MemoryCopy(p, data + off * unit, (long)n * unit, (long)n * unit);
            if (capacity >= 16u / unit)
            {
                if (wide)
                {
                    DeallocateBlock(old, (capacity + 1u) * 2u);
                }
                else
                {
                    delete(old, capacity + 1u);
                }
            }
            *(int*)d = (int)data;
            *(int*)((nint)d + 20) = (int)grown;
            old = data;
        }
        *(int*)((nint)d + 16) = (int)size;
        for (uint i = 0u; i < unit; i++)
        {
            *(old + size * unit + i) = 0;
        }
        return d;
    }

    /// <summary>
    /// Gives back a block the way the Allocate* routines got it: below 4096 bytes straight from
    /// @new, from 4096 on through AllocateAligned, which keeps the raw block at -4.
    /// </summary>
    private unsafe static void DeallocateBlock(void* p, uint bytes)
    {
        if (bytes >= 4096u)
        {
            p = (void*)*(int*)((nint)p - 4);
            bytes += 35u;
        }
        delete(p, bytes);
    }

    /// <summary>
    /// The index of the first ch at or after off, or uint.MaxValue when there is none.
    /// </summary>
    internal unsafe static uint FindWideChar(char* data, uint size, uint off, char ch)
    {
        for (uint i = off; i < size; i++)
        {
            if (data[i] == ch)
            {
                return i;
            }
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// Gives back each element's heap storage, then the element storage, and empties the vector. A
    /// vector with no storage is left as it is.
    /// </summary>
    internal unsafe static void TidyStringVector(std.StringVector* d)
    {
        uint first = *(uint*)d;
        if (first == 0u)
        {
            return;
        }
        for (uint e = first; e != *(uint*)((nint)d + 4); e += 24u)
        {
            uint capacity = *(uint*)(e + 20u);
            if (capacity >= 16u)
            {
                delete((void*)*(int*)e, capacity + 1u);
            }
        }
        DeallocateBlock((void*)first, *(uint*)((nint)d + 8) - first);
        *(int*)d = 0;
        *(int*)((nint)d + 4) = 0;
        *(int*)((nint)d + 8) = 0;
    }

    /// <summary>
    /// Moves the elements into new storage for capacity elements; a 24-byte copy moves a string in
    /// this layout.
    /// </summary>
    internal unsafe static void ReallocateStringVector(std.StringVector* d, uint capacity)
    {
        MoveStorage(d, capacity, AllocateNodes(null, capacity));
    }

    /// <summary>
    /// PushBack on a full vector: where is the old end. The copy of value is built in the new
    /// storage before the old storage, where value may live, is given back.
    /// </summary>
    internal unsafe static void PushBackReallocate(std.StringVector* d, uint where, std.CppNarrowString* value)
    {
        uint size = (uint)((*(int*)((nint)d + 4) - *(int*)d) / 24);
        if (size == 178956970u)
        {
            ThrowVectorTooLong();
        }
        uint capacity = CalculateGrowth(d, size + 1u);
        std.CppNarrowString* storage = AllocateNodes(null, capacity);
        ConstructStringAt((uint)storage + (where - *(uint*)d), value);
        MoveStorage(d, capacity, storage);
        *(int*)((nint)d + 4) = *(int*)((nint)d + 4) + 24;
    }

    private unsafe static void MoveStorage(std.StringVector* d, uint capacity, std.CppNarrowString* storage)
    {
        uint first = *(uint*)d;
        uint used = *(uint*)((nint)d + 4) - first;
        if (first != 0u)
        {
            System.Buffer.MemoryCopy((void*)first, storage, used, used);
            DeallocateBlock((void*)first, *(uint*)((nint)d + 8) - first);
        }
        *(int*)d = (int)storage;
        *(int*)((nint)d + 4) = (int)storage + (int)used;
        *(int*)((nint)d + 8) = (int)storage + (int)(capacity * 24u);
    }

    internal static void ThrowVectorTooLong()
    {
        unsafe
        {
            fixed (byte* message = VectorTooLong)
            {
                ThrowLengthError((sbyte*)message);
            }
        }
    }

    private static readonly byte[] StringTooLong = System.Text.Encoding.ASCII.GetBytes("string too long\0");
    private static readonly byte[] VectorTooLong = System.Text.Encoding.ASCII.GetBytes("vector too long\0");

    /// <summary>
    /// std::length_error: throws with its message.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void ThrowLengthError(sbyte* p0)
    {
        throw new System.InvalidOperationException(new string(p0));
    }

    /// <summary>
    /// The head node of an empty tree: left, parent and right point at itself, colour black, nil
    /// flag set.
    /// </summary>
    internal unsafe static std.hp* AllocateHeadNode(std.hl* d)
    {
        std.hp* head = AllocateTreeNodes(null, 1u);
        *(int*)head = (int)head;
        *(int*)((nint)head + 4) = (int)head;
        *(int*)((nint)head + 8) = (int)head;
        *(sbyte*)((nint)head + 12) = 1;
        *(sbyte*)((nint)head + 13) = 1;
        return head;
    }
}

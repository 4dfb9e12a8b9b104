// Stand-in for the C runtime's stdio as the module uses it. The module keeps a FILE in 32-bit fields,
// so a FILE here is a small block on the module's native heap holding the C library's own FILE
// pointer; each function unwraps it and hands on to the C library.
using System.Runtime.InteropServices;

/// <summary>
/// The C runtime's FILE: _Placeholder holds the C library's FILE pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct _iobuf
{
    internal System.IntPtr _Placeholder;
}

/// <summary>
/// The C library's own stdio functions.
/// </summary>
internal static unsafe class CLibrary
{
    [DllImport("libc")]
    internal static extern System.IntPtr fopen(sbyte* name, sbyte* mode);

    [DllImport("libc")]
    internal static extern int fclose(System.IntPtr file);

    [DllImport("libc")]
    internal static extern System.UIntPtr fwrite(void* buffer, System.UIntPtr size, System.UIntPtr count, System.IntPtr file);

    [DllImport("libc")]
    internal static extern int setvbuf(System.IntPtr file, sbyte* buffer, int mode, System.UIntPtr size);

    [DllImport("libc")]
    internal static extern int ungetc(int ch, System.IntPtr file);

    [DllImport("libc")]
    internal static extern void flockfile(System.IntPtr file);

    [DllImport("libc")]
    internal static extern void funlockfile(System.IntPtr file);

    [DllImport("libc")]
    internal static extern int fflush(System.IntPtr file);
}

internal partial class Module1
{
    /// <summary>
    /// Opens the file with the C library and wraps its FILE in a block on the native heap; null
    /// when the file can't be opened.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static _iobuf* fopen(sbyte* p0, sbyte* p1)
    {
        System.IntPtr file = CLibrary.fopen(p0, p1);
        if (file == System.IntPtr.Zero)
        {
            return null;
        }
        _iobuf* stream = (_iobuf*)malloc((uint)sizeof(_iobuf));
        stream->_Placeholder = file;
        return stream;
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static int fclose(_iobuf* p0)
    {
        int result = CLibrary.fclose(p0->_Placeholder);
        free(p0);
        return result;
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3)
    {
        return (uint)CLibrary.fwrite(p0, new System.UIntPtr(p1), new System.UIntPtr(p2), p3->_Placeholder);
    }

    /// <summary>
    /// The C runtime's modes _IOFBF 0, _IOLBF 64 and _IONBF 4 are the C library's 0, 1 and 2; any
    /// other mode is passed on as -1, which the C library refuses.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static int setvbuf(_iobuf* p0, sbyte* p1, int p2, uint p3)
    {
        int mode = p2 == 0 ? 0 : p2 == 64 ? 1 : p2 == 4 ? 2 : -1;
        return CLibrary.setvbuf(p0->_Placeholder, p1, mode, new System.UIntPtr(p3));
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static int ungetc(int p0, _iobuf* p1)
    {
        return CLibrary.ungetc(p0, p1->_Placeholder);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void _lock_file(_iobuf* p0)
    {
        CLibrary.flockfile(p0->_Placeholder);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void _unlock_file(_iobuf* p0)
    {
        CLibrary.funlockfile(p0->_Placeholder);
    }
}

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

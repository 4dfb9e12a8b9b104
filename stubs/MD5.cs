// Stand-in for the MD5 routines' context type. PackBytesToWords and UnpackWordsToBytes take it and
// don't read it.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct MD5 { }

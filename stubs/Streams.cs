// Stand-in for the C++ standard library's stream buffer and locale members that the module's
// stream routines call (basic_streambuf's get area, basic_filebuf's init, the char conversion
// facet, the basic_ios and ios_base destructors), written from those callers for the layout in
// ../shared/NATIVE.md.
internal partial class Module1
{
    /// <summary>
    /// basic_streambuf's init: the pointers at +12/+16, +28/+32 and +44/+48 point at +4/+8,
    /// +20/+24 and +36/+40, and both areas are empty.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void InitBufferPointers(std.FileHandle* p0)
    {
        for (int i = 0; i < 48; i += 16)
        {
            *(int*)((nint)p0 + 4 + i) = 0;
            *(int*)((nint)p0 + 8 + i) = 0;
            *(int*)((nint)p0 + 12 + i) = (int)p0 + 4 + i;
            *(int*)((nint)p0 + 16 + i) = (int)p0 + 8 + i;
        }
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static sbyte* GetGetBase(std.FileHandle* p0)
    {
        return (sbyte*)*(int*)*(int*)((nint)p0 + 12);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static sbyte* GetGetNext(std.FileHandle* p0)
    {
        return (sbyte*)*(int*)*(int*)((nint)p0 + 28);
    }

    /// <summary>
    /// The end of the get area is the next position plus the count behind +44.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static sbyte* GetGetEnd(std.FileHandle* p0)
    {
        return GetGetNext(p0) + *(int*)*(int*)((nint)p0 + 44);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void SetGetArea(std.FileHandle* p0, sbyte* p1, sbyte* p2, sbyte* p3)
    {
        *(int*)*(int*)((nint)p0 + 12) = (int)p1;
        *(int*)*(int*)((nint)p0 + 28) = (int)p2;
        *(int*)*(int*)((nint)p0 + 44) = (int)(p3 - p2);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void BumpGetNext(std.FileHandle* p0, int p1)
    {
        *(int*)*(int*)((nint)p0 + 44) = *(int*)*(int*)((nint)p0 + 44) - p1;
        *(int*)*(int*)((nint)p0 + 28) = *(int*)*(int*)((nint)p0 + 28) + p1;
    }

    /// <summary>
    /// Steps the get position back one and returns the new position.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static sbyte* DecrementGetNext(std.FileHandle* p0)
    {
        BumpGetNext(p0, -1);
        return GetGetNext(p0);
    }

    /// <summary>
    /// sgetc: the character at the get position as 0-255 while it is before the end, else -1, as
    /// this stand-in has nothing to refill the get area from.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static int PeekChar(std.FileHandle* p0)
    {
        sbyte* next = GetGetNext(p0);
        return next != null && next < GetGetEnd(p0) ? *(byte*)next : -1;
    }

    /// <summary>
    /// sbumpc: as PeekChar, then steps past the character.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static int TakeChar(std.FileHandle* p0)
    {
        int ch = PeekChar(p0);
        if (ch != -1)
        {
            BumpGetNext(p0, 1);
        }
        return ch;
    }

    private unsafe static readonly System.Lazy<int> CharConversionFacet = new System.Lazy<int>(() => (int)calloc(1u, (uint)sizeof(std.codecvt)));

    /// <summary>
    /// The locale's char-to-char conversion facet: one object on the native heap.
    /// </summary>
    internal unsafe static std.codecvt* UseCodecvtFacet(std.locale* loc)
    {
        return (std.codecvt*)CharConversionFacet.Value;
    }

    /// <summary>
    /// Char to char never converts.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool AlwaysNoConversion(std.codecvt_base* p0)
    {
        return true;
    }

    /// <summary>
    /// basic_filebuf's init for a file: fresh buffer pointers, the file kept at +76 and the saved
    /// get area at +80/+84 cleared.
    /// </summary>
    internal unsafe static void InitFileBuffer(std.gs* d, _iobuf* file, std.gs._Initfl mode)
    {
        InitBufferPointers((std.FileHandle*)d);
        *(int*)((nint)d + 76) = (int)file;
        *(int*)((nint)d + 80) = 0;
        *(int*)((nint)d + 84) = 0;
    }

    /// <summary>
    /// basic_ios's destructor. This stand-in gives the object nothing to own, so it releases
    /// nothing; the same holds for DestroyStreamIos and DestroyStringHandle (ios_base's destructor).
    /// </summary>
    internal unsafe static void DestroyIos(std.bw* d)
    {
    }

    internal unsafe static void DestroyStreamIos(std.gr* d)
    {
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void DestroyStringHandle(std.StringHandle* p0)
    {
    }
}

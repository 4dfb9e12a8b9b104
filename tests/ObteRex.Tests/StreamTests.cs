/*
 * Checks native stream-buffer routines on hand-built buffers. FileBuffer zero-fills an 88-byte
 * block and points its get area at a C string. The tests then write raw fields by offset (a file
 * at 76, a facet at 56, values at 60 and 80) to choose which branch each routine takes. Results
 * are read back through the get-area pointers and through the C file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class StreamTests
{
    [DllImport("libc")]
    private static extern int fgetc(IntPtr file);

    /// <summary>
    /// A file buffer (88 bytes) on the native heap whose get area holds text, with next at index.
    /// </summary>
    private static std.gs* FileBuffer(string text, int index)
    {
        // Zero-filled, so every field not set below is null or 0, as the no-file and no-facet
        // cases need.
        std.gs* d = (std.gs*)Native.Zeroed(88u);
        Module1.InitBufferPointers((std.FileHandle*)d);
        sbyte* buffer = Native.CString(text);
        Module1.SetGetArea((std.FileHandle*)d, buffer, buffer + index, buffer + text.Length);
        return d;
    }

    private static _iobuf* OpenFile(string content, string mode)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, content);
        return Module1.fopen(Native.CString(path), Native.CString(mode));
    }

    [Fact]
    public void FileBufferPutsBackInTheGetArea()
    {
        std.gs* d = FileBuffer("abc", 2);
        // Next sits on 'c'; 'b' matches the character before it, so next steps back onto 'b'.
        Assert.Equal('b', Module1.PutbackChar(d, 'b'));
        // 'x' differs from the preceding 'a' and is refused.
        Assert.Equal(-1 , Module1.PutbackChar(d, 'x'));
        // Putting back -1 still steps next back, onto 'a', and returns 0.
        Assert.Equal(0, Module1.PutbackChar(d, -1));
        Assert.Equal((sbyte)'a', *Module1.GetGetNext((std.FileHandle*)d));
    }

    [Fact]
    public void FileBufferWithoutFacetPutsBackIntoTheFile()
    {
        std.gs* d = FileBuffer("abc", 0);
        _iobuf* file = OpenFile("xyz", "r");
        *(int*)((nint)d + 76) = (int)file;
        // With no room before next and no facet, 'q' goes into the file stored at offset 76 and is
        // read back ahead of the file's own "xyz".
        Assert.Equal('q', Module1.PutbackChar(d, 'q'));
        Assert.Equal('q', fgetc(file->_Placeholder));
        Assert.Equal('x', fgetc(file->_Placeholder));
        Module1.fclose(file);
    }

    [Fact]
    public void FileBufferWithFacetUsesTheOneCharSlotOnce()
    {
        std.gs* d = FileBuffer("abc", 0);
        sbyte* text = Module1.GetGetBase((std.FileHandle*)d);
        *(int*)((nint)d + 76) = (int)OpenFile("xyz", "r");
        *(int*)((nint)d + 56) = (int)Module1.UseCodecvtFacet(null);

        // With a facet at offset 56 the character lands in a one-character slot at offset 60
        // inside the object, and a second put-back finds that slot taken.
        Assert.Equal('r', Module1.PutbackChar(d, 'r'));
        Assert.True(Module1.GetGetNext((std.FileHandle*)d) == (sbyte*)((nint)d + 60));
        Assert.Equal('r', Module1.PeekChar((std.FileHandle*)d));
        Assert.Equal(-1, Module1.PutbackChar(d, 's'));

        // Syncing puts the get area back on the original three characters.
        Module1.SyncPutArea(d);
        Assert.True(Module1.GetGetNext((std.FileHandle*)d) == text);
        Assert.True(Module1.GetGetEnd((std.FileHandle*)d) == text + 3);
    }

    [Fact]
    public void StringBufferPutBackFollowsItsThreeCases()
    {
        std.cc* d = (std.cc*)FileBuffer("abc", 2);
        // Trace: -1 returns 0 and steps next to 'b'; 'a' then matches index 0 and moves next to
        // the base; the second 'a' has no room left.
        Assert.Equal(0, Module1.PutBackFail(d, -1));
        Assert.Equal('a', Module1.PutBackFail(d, 'a'));
        Assert.Equal(-1, Module1.PutBackFail(d, 'a'));

        d = (std.cc*)FileBuffer("abc", 1);
        *(int*)((nint)d + 60) = 2;
        // With value 2 at offset 60 a mismatching character is refused; with 0, the same 'z'
        // overwrites the 'a' at the base.
        Assert.Equal(-1, Module1.PutBackFail(d, 'z'));
        *(int*)((nint)d + 60) = 0;
        Assert.Equal('z', Module1.PutBackFail(d, 'z'));
        Assert.Equal((sbyte)'z', *Module1.GetGetBase((std.FileHandle*)d));

        std.cc* empty = (std.cc*)Native.Zeroed(64u);
        Module1.InitBufferPointers((std.FileHandle*)empty);
        Assert.Equal(-1, Module1.PutBackFail(empty, -1));
    }

    [Fact]
    public void IteratorWalksTheGetAreaToTheEnd()
    {
        std.FileHandle* buffer = (std.FileHandle*)FileBuffer("abc", 0);
        std.istreambuf_iterator* it = (std.istreambuf_iterator*)Native.Zeroed(8u);
        *(int*)it = (int)buffer;
        std.istreambuf_iterator* end = (std.istreambuf_iterator*)Native.Zeroed(8u);
        string read = "";
        // The iterator equals the zeroed end once its buffer field is cleared after the last
        // character.
        while (!Module1.AreEqual(it, end))
        {
            read += (char)Module1.PeekIterator(it);
            Module1.IncrementIterator(it);
        }
        Assert.Equal("abc", read);
        Assert.Equal(0, *(int*)it);
        Assert.Equal(-1, Module1.TakeChar(buffer));
    }

    [Fact]
    public void SetStreamBufferNeedsAFile()
    {
        std.gs* d = FileBuffer("abc", 0);
        Assert.True(Module1.SetStreamBuffer(d, null, 0L) == null);
        Module1.LockStream(d);
        Module1.UnlockStream(d);

        _iobuf* file = OpenFile("", "w+");
        *(int*)((nint)d + 76) = (int)file;
        *(int*)((nint)d + 80) = 1;
        // With a file set it returns the buffer itself, keeps the file, clears offset 80 and
        // empties the get area.
        Assert.True(Module1.SetStreamBuffer(d, null, 0L) == (std.FileHandle*)d);
        Assert.Equal((int)file, *(int*)((nint)d + 76));
        Assert.Equal(0, *(int*)((nint)d + 80));
        Assert.True(Module1.GetGetNext((std.FileHandle*)d) == null);
        Assert.True(Module1.SetStreamBuffer(d, (sbyte*)Module1.@new(256u), 256L) == (std.FileHandle*)d);

        Module1.InitStreamBuf(d, null);
        Assert.Equal(0, *(int*)((nint)d + 56));

        Module1.LockStream(d);
        Module1.UnlockStream(d);
        Assert.Equal(2u, Module1.fwrite(Native.CString("ok"), 1u, 2u, file));
        Assert.Equal(0, Module1.fclose(file));
    }
}

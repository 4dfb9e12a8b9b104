/*
 * Checks the module's string, wide string, vector and tree helpers. Narrow strings move from their
 * inline 15-char buffer to the heap, with capacities traced step by step. The tests also cover
 * unsigned byte comparison, appending a string to itself, wide string search and equality, vector
 * growth and move, an empty tree's lower bound, and the length errors thrown before any change is
 * made.
 */
using System;
using Xunit;

public unsafe class StdTests
{
    [Fact]
    public void NarrowStringGrowsFromInlineToHeap()
    {
        std.CppNarrowString* s = (std.CppNarrowString*)Module1.@new(24u);
        Module1.InitEmptyString(s);
        // Fifteen chars fit the inline buffer exactly, so the data lives in the string object
        // itself.
        Module1.AssignString(s, Native.NarrowString("fifteen chars.."));
        Assert.Equal(15u, s->_Myres);
        Assert.True(Module1.GetData(s) == (sbyte*)s);

        Module1.Append(s, Native.NarrowString("!"));
        // Sixteen chars no longer fit inline; the new capacity is the size with its low four bits
        // set, 16 | 15 = 31, on the heap.
        Assert.Equal(31u, s->_Myres);
        Assert.True(Module1.GetData(s) == (sbyte*)s->_Bx._Ptr);

        string tail = new string('x', 40);
        Module1.Append(s, Native.NarrowString(tail));
        Assert.Equal(56u, s->_Mysize);
        // 56 | 15 = 63 beats half as much again, 31 + 15 = 46.
        Assert.Equal(63u, s->_Myres);
        Assert.Equal("fifteen chars..!" + tail, new string(Module1.GetCString(s)));
        Assert.True(Module1.StringsEqual(s, Native.NarrowString("fifteen chars..!" + tail)));
        Assert.False(Module1.StringsEqual(s, Native.NarrowString("fifteen chars..!")));

        // Half as much again beats the size rounded up to 15 here.
        Module1.Append(s, Native.NarrowString("12345678"));
        // 64 chars: 63 + 31 = 94 beats 64 | 15 = 79.
        Assert.Equal(94u, s->_Myres);
        Assert.Equal("fifteen chars..!" + tail + "12345678", Native.Text(s));

        // Code page 0 reads the bytes in the system's default code page.
        byte[] local = System.Text.Encoding.Default.GetBytes("caf\u00e9 \u4e2d\u6587");
        fixed (byte* p = local)
        {
            Module1.AssignChars(s, (sbyte*)p, (uint)local.Length);
        }
        // Reading with code page 0 gives back the same text that Encoding.Default decodes from
        // those bytes.
        Assert.Equal(System.Text.Encoding.Default.GetString(local), StringConverter.ToCSharpString(s, 0u));
    }

    [Fact]
    public void CompareStringsOrdersUnsignedBytesThenLength()
    {
        Assert.True(Module1.CompareStrings(Native.NarrowString("abc"), Native.NarrowString("abd")) < 0);
        // é is encoded in UTF-8 as bytes starting 0xC3, which is above 'z' (0x7A) when bytes
        // compare unsigned.
        Assert.True(Module1.CompareStrings(Native.NarrowString("ab\u00e9"), Native.NarrowString("abz")) > 0);
        // Equal up to the shorter length, the shorter string sorts first.
        Assert.True(Module1.CompareStrings(Native.NarrowString("ab"), Native.NarrowString("abc")) < 0);
        Assert.True(Module1.CompareStrings(Native.NarrowString("abc"), Native.NarrowString("ab")) > 0);
        Assert.Equal(0, Module1.CompareStrings(Native.NarrowString("abc"), Native.NarrowString("abc")));
    }

    [Fact]
    public void AppendToItselfKeepsTheSourceWhileGrowing()
    {
        std.CppNarrowString* small = Native.NarrowString("abc");
        // Three chars doubled still fit inline.
        Module1.Append(small, small);
        Assert.Equal("abcabc", Native.Text(small));

        std.CppNarrowString* s = Native.NarrowString("abcdefghij");
        // Twenty chars and then forty force heap growth while the source is the string itself, and
        // the text still comes out right.
        Module1.Append(s, s);
        Assert.Equal("abcdefghijabcdefghij", Native.Text(s));
        Module1.Append(s, s);
        Assert.Equal("abcdefghijabcdefghijabcdefghijabcdefghij", Native.Text(s));
    }

    [Fact]
    public void WideStringsAssignSearchAndCompare()
    {
        std.CppWideString* s = (std.CppWideString*)Module1.@new(24u);
        Module1.InitEmptyWideString(s);
        Module1.AssignWideString(s, Native.WideString("seven.."));
        // Seven wide chars fit inline, giving a capacity of 7.
        Assert.Equal(7u, s->_Myres);
        Assert.Equal("seven..", StringConverter.ToCSharpString(s));

        string large = new string('w', 3000) + "needle";
        Module1.AssignWideString(s, Native.WideString(large));
        Assert.Equal(large, StringConverter.ToCSharpString(s));
        Module1.AssignWideString(s, Native.WideString("path/to/file.exe"));
        Assert.Equal(16u, s->_Mysize);
        Assert.Equal("path/to/file.exe", StringConverter.ToCSharpString(s));

        // The first '/' is at 4, the next one from 5 is at 7, and a char that is not found gives
        // uint.MaxValue.
        Assert.Equal(4u, Module1.SearchWideString(s, '/', 0u));
        Assert.Equal(7u, Module1.SearchWideString(s, '/', 5u));
        Assert.Equal(uint.MaxValue, Module1.SearchWideString(s, '\\', 0u));
        fixed (char* to = "to")
        fixed (char* exe = ".exe")
        fixed (char* same = "path/to/file.exe")
        fixed (char* prefix = "path")
        {
            Assert.Equal(5u, Module1.SearchWideString(s, to, 0u));
            // "to" occurs only at 5, so a search from 6 finds nothing.
            Assert.Equal(uint.MaxValue, Module1.SearchWideString(s, to, 6u));
            Assert.Equal(12u, Module1.FindWideString(s, exe, 0u));
            Assert.True(Module1.WideStringEquals(s, same));
            // Equality compares the whole length, so a prefix is not equal.
            Assert.False(Module1.WideStringEquals(s, prefix));
        }
    }

    [Fact]
    public void VectorGrowsByHalfAndKeepsItsStrings()
    {
        // A vector is three pointers: begin, end and end of capacity.
        std.StringVector* v = (std.StringVector*)Native.Zeroed(12u);
        Module1.Reserve(v, 4u);
        // Room for 4 strings of 24 bytes is 96 bytes.
        Assert.Equal(96, *(int*)((nint)v + 8) - *(int*)v);
        string[] texts = { "one", "two", "a string long enough for the heap", "four" };
        foreach (string text in texts)
        {
            Module1.PushBack(v, Native.NarrowString(text));
        }
        // Full: the element pushed now lives in the storage that the growth gives back.
        Module1.PushBack(v, (std.CppNarrowString*)(*(int*)v + 48));
        // Capacity 4 grows by half to 6 elements (144 bytes), with 5 in use.
        Assert.Equal(6 * 24, *(int*)((nint)v + 8) - *(int*)v);
        Assert.Equal(5 * 24, *(int*)((nint)v + 4) - *(int*)v);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(texts[i], Native.Text((std.CppNarrowString*)(*(int*)v + i * 24)));
        }
        // The fifth element, at 96, is a copy of the third string.
        Assert.Equal(texts[2], Native.Text((std.CppNarrowString*)(*(int*)v + 96)));

        std.StringVector* moved = (std.StringVector*)Native.Zeroed(12u);
        Module1.MoveVector(moved, v);
        // Moving leaves the source's begin pointer null.
        Assert.Equal(0, *(int*)v);
        Assert.Equal(texts[0], Native.Text((std.CppNarrowString*)*(int*)moved));
        Module1.DestroyStringVector(moved);
        // Destroying zeroes all three pointers, so the second call sees an empty vector.
        Assert.Equal(0, *(int*)moved);
        Assert.Equal(0, *(int*)((nint)moved + 4));
        Assert.Equal(0, *(int*)((nint)moved + 8));
        Module1.DestroyStringVector(moved);
    }

    [Fact]
    public void EmptyTreeLowerBoundIsTheHead()
    {
        std.hl* tree = (std.hl*)Native.Zeroed(8u);
        Module1.ConstructTree(tree, null);
        std.hp* head = (std.hp*)*(int*)tree;
        Assert.Equal(0, *(int*)((nint)tree + 4));
        Assert.Equal((int)head, *(int*)((nint)head + 4));
        // In an empty tree the head links to itself and the size is 0, so the lower bound of any
        // key is the head.
        Assert.True(Module1.LowerBoundString((std.hi*)tree, Native.NarrowString("key")) == head);
    }

    [Fact]
    public void PastTheMaximumSizeIsALengthError()
    {
        std.CppNarrowString* s = Native.NarrowString("abc");
        // Only the size of the source is read before the length check.
        std.CppNarrowString* huge = Native.NarrowString("");
        // 2^31 is past the maximum size, so assigning throws.
        huge->_Mysize = 2147483648u;
        Exception e = Assert.Throws<InvalidOperationException>(() => { Module1.AssignString(s, huge); });
        Assert.Equal("string too long", e.Message);
        huge->_Mysize = 2147483645u;
        // 3 + 2147483645 is 2^31, so appending throws too, and s keeps "abc".
        e = Assert.Throws<InvalidOperationException>(() => { Module1.Append(s, huge); });
        Assert.Equal("string too long", e.Message);
        Assert.Equal("abc", Native.Text(s));

        // 178956971 elements of 24 bytes is past 2^32 bytes, so reserving throws "vector too
        // long".
        e = Assert.Throws<InvalidOperationException>(() => { Module1.Reserve((std.StringVector*)Native.Zeroed(12u), 178956971u); });
        Assert.Equal("vector too long", e.Message);
    }
}

/*
 * Tests the module's JSON reader and value code on native objects built by hand. Reader puts text
 * on the native heap and sets its start, end and position fields, and Position turns the position
 * back into a byte offset. The value tests use 24-byte values to check type tags, payloads, string
 * ownership, comments and swapping. TwoMembers builds a two-node red-black map by hand so that
 * member lookup and deep copying can run on a known object.
 */
using System.Text;
using Xunit;

public unsafe class JsonTests
{
    /// <summary>
    /// A reader whose start (+64), end (+68) and position (+72) hold text on the native heap.
    /// </summary>
    private static Json.OurReader* Reader(string text)
    {
        // 76 bytes is just enough for the position field at +72; everything else starts at zero.
        Json.OurReader* reader = (Json.OurReader*)Native.Zeroed(76u);
        sbyte* start = Native.CString(text);
        *(int*)((nint)reader + 64) = (int)start;
        *(int*)((nint)reader + 68) = (int)start + Encoding.UTF8.GetByteCount(text);
        *(int*)((nint)reader + 72) = (int)start;
        // end is start plus the UTF-8 byte count, so the terminating NUL lies outside the text.
        return reader;
    }

    private static int Position(Json.OurReader* reader)
    {
        // Gives the position as a byte offset from the start of the text.
        return *(int*)((nint)reader + 72) - *(int*)((nint)reader + 64);
    }

    /// <summary>
    /// Each number stops at the delimiter after it; "12.5e3" runs to the end at 6, and "7.x" stops
    /// at 2, just after the dot.
    /// </summary>
    [Theory]
    [InlineData("42,", 2)]
    [InlineData("3.25]", 4)]
    [InlineData("1e-7 ", 4)]
    [InlineData("2E+5}", 4)]
    [InlineData("12.5e3", 6)]
    [InlineData("7.x", 2)]
    public void ReadNumberTokenStopsAfterTheNumber(string text, int stop)
    {
        Json.OurReader* reader = Reader(text);
        Assert.True(Module1.ReadNumberToken(reader, false));
        Assert.Equal(stop, Position(reader));
    }

    [Fact]
    public void ReadNumberTokenConsumesALeadingIOnlyWithCheckInf()
    {
        Json.OurReader* reader = Reader("Infinity");
        Assert.False(Module1.ReadNumberToken(reader, true));
        Assert.Equal(1, Position(reader));

        reader = Reader("Infinity");
        Assert.True(Module1.ReadNumberToken(reader, false));
        Assert.Equal(0, Position(reader));
    }

    [Theory]
    [InlineData("ab\ncd", 4, 2, 2)]
    [InlineData("ab\rcd", 4, 2, 2)]
    [InlineData("ab\r\ncd", 5, 2, 2)]
    [InlineData("abcd", 2, 1, 3)]
    [InlineData("abcd", 0, 1, 1)]
    public void GetLineAndColumnCountsEachBreakOnce(string text, int location, int line, int column)
    {
        Json.OurReader* reader = Reader(text);
        int l, c;
        Module1.GetLineAndColumn(reader, (sbyte*)*(int*)((nint)reader + 64) + location, &l, &c);
        Assert.Equal(line, l);
        Assert.Equal(column, c);
    }

    private static Json.Value* NewValue()
    {
        // From the asserts below: an 8-byte payload at 0, type and flag bits at +8, the comments
        // pointer at +12, and the start and limit offsets at +16 and +20.
        return (Json.Value*)Native.Zeroed(24u);
    }

    [Fact]
    public void ConstructValueGivesEachTypeAndPayload()
    {
        Json.Value* v = NewValue();
        Module1.ConstructValue(v, -5);
        Assert.Equal(Json.ValueType.intValue, Module1.GetValueKind(v));
        // An int payload is stored as a sign-extended 64-bit value at offset 0.
        Assert.Equal(-5L, *(long*)v);
        Module1.ConstructValue(v, ulong.MaxValue);
        Assert.Equal(Json.ValueType.uintValue, Module1.GetValueKind(v));
        Module1.ConstructValue(v, 2.5);
        Assert.Equal(2.5, *(double*)v);
        Module1.ConstructValue(v, true);
        Assert.Equal(Json.ValueType.booleanValue, Module1.GetValueKind(v));

        Module1.ConstructValue(v, Native.NarrowString("text"));
        Assert.True(Module1.IsStringValue(v));
        Assert.False(Module1.IsObjectValue(v) || Module1.IsArrayValue(v));
        // The string payload points to a 4-byte length followed by the characters, here 4 and
        // "text".
        sbyte* text = (sbyte*)*(int*)v;
        Assert.Equal(4u, *(uint*)text);
        Assert.Equal("text", new string(text + 4));

        Json.Value* copy = NewValue();
        Module1.ConstructValue(copy, v);
        Assert.True(Module1.IsStringValue(copy));
        // The copy gets its own string buffer, not a shared pointer.
        Assert.NotEqual(*(int*)v, *(int*)copy);
        Assert.Equal("text", new string((sbyte*)*(int*)copy + 4));

        // Clear gives the text back: the next block of its size is the same one.
        Module1.Clear(v);
        // Clearing zeroes the whole 8-byte payload; the 4-byte length plus "text" plus NUL is 9
        // bytes, the size asked of malloc next, while the copy's text is unaffected.
        Assert.Equal(0L, *(long*)v);
        Assert.True(Module1.malloc(9u) == text);
        Assert.Equal("text", new string((sbyte*)*(int*)copy + 4));
    }

    [Fact]
    public void SwapWithExchangesPayloadAndMetadata()
    {
        Json.Value* a = NewValue();
        Json.Value* b = NewValue();
        Module1.ConstructValue(a, 7);
        Module1.SetOffsetStart(a, 1);
        Module1.SetOffsetLimit(a, 2);
        *(int*)((nint)a + 8) |= 0x400;
        // a also has the 0x400 flag bit set just above.
        Module1.ConstructValue(b, Native.NarrowString("s"));
        Module1.SetComment(b, Native.NarrowString("// c"), Json.CommentPlacement.commentBefore);
        int comments = *(int*)((nint)b + 12);

        // After the swap, a keeps its 0x400 bit and gains 0x100 with b's string payload, while b
        // ends with none of the 0xF00 bits.
        Module1.SwapWith(a, b);
        Assert.True(Module1.IsStringValue(a));
        Assert.Equal(0x500, *(int*)((nint)a + 8) & 0xF00);
        Assert.Equal(Json.ValueType.intValue, Module1.GetValueKind(b));
        Assert.Equal(0, *(int*)((nint)b + 8) & 0xF00);
        Assert.Equal(7L, *(long*)b);
        // The comments pointer and both offsets move along with the payload.
        Assert.Equal(comments, *(int*)((nint)a + 12));
        Assert.Equal(1, *(int*)((nint)b + 16));
        Assert.Equal(2, *(int*)((nint)b + 20));
    }

    /// <summary>
    /// A map node (48 bytes) with a duplicated key and an int value.
    /// </summary>
    private static std.ff* Node(std.ff* head, string key, int value, byte colour)
    {
        // Links at +0, +4 and +8 (left, parent, right, as TwoMembers wires them), colour at +12,
        // key pointer at +16, key length and policy at +20, and the value at +24.
        std.ff* node = (std.ff*)Native.Zeroed(48u);
        *(int*)node = (int)head;
        *(int*)((nint)node + 8) = (int)head;
        *(byte*)((nint)node + 12) = colour;
        *(int*)((nint)node + 16) = (int)Native.CString(key);
        *(int*)((nint)node + 20) = Encoding.UTF8.GetByteCount(key) << 2 | 1;
        // The low two bits of the word at +20 hold the policy; 1 is what CopyCZString gives a key
        // it duplicates.
        Module1.ConstructValue((Json.Value*)((nint)node + 24), value);
        return node;
    }

    /// <summary>
    /// An object value holding {"alpha": 1, "beta": 2}: "alpha" is the black root, "beta" its red
    /// right child.
    /// </summary>
    private static Json.Value* TwoMembers()
    {
        // The head's parent link holds the root, and its left and right links hold the smallest
        // and largest key, alpha and beta.
        std.ff* head = (std.ff*)Native.Zeroed(48u);
        *(byte*)((nint)head + 12) = 1;
        *(byte*)((nint)head + 13) = 1;
        std.ff* alpha = Node(head, "alpha", 1, 1);
        std.ff* beta = Node(head, "beta", 2, 0);
        *(int*)((nint)alpha + 4) = (int)head;
        *(int*)((nint)alpha + 8) = (int)beta;
        *(int*)((nint)beta + 4) = (int)alpha;
        *(int*)head = (int)alpha;
        *(int*)((nint)head + 4) = (int)alpha;
        *(int*)((nint)head + 8) = (int)beta;
        // The map object is the head pointer followed by the element count, 2.
        int* map = (int*)Module1.@new(8u);
        map[0] = (int)head;
        map[1] = 2;
        Json.Value* v = NewValue();
        // Initialized as an empty object, then the payload is replaced with the hand-built map.
        Module1.InitValue(v, Json.ValueType.objectValue, false);
        *(int*)v = (int)map;
        return v;
    }

    private static long Member(Json.Value* v, string key)
    {
        // Reads the member's 8-byte int payload.
        return *(long*)Module1.GetMember(v, Native.CString(key));
    }

    [Fact]
    public void MembersAreFoundByKey()
    {
        Json.Value* v = TwoMembers();
        Assert.True(Module1.IsObjectValue(v));
        Assert.Equal(1L, Member(v, "alpha"));
        Assert.Equal(2L, Member(v, "beta"));
        Assert.Equal(2L, *(long*)Module1.GetMember(v, Native.NarrowString("beta")));
        Assert.Equal(1L, *(long*)Module1.FindMember(v, Native.CString("alpha")));
        Assert.True(Module1.IsMember(v, Native.CString("beta")));
        Assert.True(Module1.IsMember(v, Native.NarrowString("alpha")));

        // "alp" and "a" are prefixes and "alphabet" an extension of a real key, so a match needs
        // the full length as well as the bytes.
        foreach (string missing in new[] { "alp", "alphabet", "a", "gamma" })
        {
            Assert.False(Module1.IsMember(v, Native.CString(missing)));
            Assert.True(Module1.FindMember(v, Native.CString(missing)) == null);
            Json.Value* nullValue = Module1.GetMember(v, Native.CString(missing));
            // GetMember returns the shared null singleton for a missing key, while FindMember
            // returns a null pointer.
            Assert.True(nullValue == Module1.NullSingleton());
            Assert.Equal(Json.ValueType.nullValue, Module1.GetValueKind(nullValue));
        }

        Json.Value* number = NewValue();
        Module1.ConstructValue(number, 1);
        // A value that is not an object has no members at all.
        Assert.False(Module1.IsMember(number, Native.CString("alpha")));
        Assert.True(Module1.FindMember(number, Native.CString("alpha")) == null);
    }

    [Fact]
    public void CopiedObjectIsIndependent()
    {
        Json.Value* v = TwoMembers();
        Json.Value* copy = NewValue();
        Module1.ConstructValue(copy, v);
        Assert.NotEqual(*(int*)v, *(int*)copy);
        // The copy has its own map, and its count is 2.
        Assert.Equal(2, *(int*)(*(int*)copy + 4));

        // Changing and then clearing the original leaves the copy's members untouched.
        Module1.ConstructValue(Module1.GetMember(v, Native.CString("alpha")), 10);
        Module1.Clear(v);
        Assert.Equal(1L, Member(copy, "alpha"));
        Assert.Equal(2L, Member(copy, "beta"));
        Assert.True(Module1.FindMember(copy, Native.CString("gamma")) == null);
    }

    [Fact]
    public void CopyCZStringDuplicatesOnlyWithAPolicy()
    {
        // An 8-byte key: the text pointer, then the length shifted left 2 with the policy in the
        // low bits.
        Json.Value.CZString* key = (Json.Value.CZString*)Native.Zeroed(8u);
        Json.Value.CZString* copy = (Json.Value.CZString*)Native.Zeroed(8u);
        *(int*)key = (int)Native.CString("name");
        *(int*)((nint)key + 4) = 4 << 2 | 2;
        // Policy 2 leads to a new buffer, and the copy is marked with policy 1.
        Module1.CopyCZString(copy, key);
        Assert.NotEqual(*(int*)key, *(int*)copy);
        Assert.Equal("name", new string((sbyte*)*(int*)copy));
        Assert.Equal(4 << 2 | 1, *(int*)((nint)copy + 4));
        Module1.FreeCZString(copy);
        // Freeing the copy returns its 5-byte buffer (4 chars plus NUL), the next block of that
        // size.
        Assert.True(Module1.malloc(5u) == (void*)*(int*)copy);

        *(int*)((nint)key + 4) = 4 << 2;
        // With policy 0 the pointer is shared and the word at +4 is copied as is.
        Module1.CopyCZString(copy, key);
        Assert.Equal(*(int*)key, *(int*)copy);
        Assert.Equal(4 << 2, *(int*)((nint)copy + 4));

        *(int*)key = 0;
        *(int*)((nint)key + 4) = 9;
        // With a null pointer the word at +4 is copied unchanged, here 9.
        Module1.CopyCZString(copy, key);
        Assert.Equal(0, *(int*)copy);
        Assert.Equal(9, *(int*)((nint)copy + 4));
    }

    [Fact]
    public void SetCommentReplacesPerPlacement()
    {
        Json.Value* v = NewValue();
        Module1.ConstructValue(v, 3);
        Module1.SetComment(v, Native.NarrowString("// first"), Json.CommentPlacement.commentAfter);
        Module1.SetComment(v, Native.NarrowString("// second"), Json.CommentPlacement.commentAfter);
        Module1.SetComment(v, Native.NarrowString("// before"), Json.CommentPlacement.commentBefore);
        // Three slots, one per placement; the second comment after replaced the first, and the
        // middle slot stays empty.
        int* slots = (int*)*(int*)((nint)v + 12);
        Assert.Equal("// before", new string((sbyte*)slots[0]));
        Assert.Equal(0, slots[1]);
        Assert.Equal("// second", new string((sbyte*)slots[2]));

        Json.Value* copy = NewValue();
        Module1.ConstructValue(copy, v);
        int* copied = (int*)*(int*)((nint)copy + 12);
        // The copy gets its own slot array.
        Assert.NotEqual((int)slots, (int)copied);
        Assert.Equal("// second", new string((sbyte*)copied[2]));
        Assert.Equal(0, copied[1]);

        Module1.Clear(v);
        // Clear frees the 12-byte slot array (three pointers), so the next NewArray(12) returns
        // it.
        Assert.True(Module1.NewArray(12u) == slots);
    }
}

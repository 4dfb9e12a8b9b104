/*
 * Checks narrow and wide string helpers through fixed examples: substring search from a start
 * position, character comparison, backward decimal writing and open-mode conversion.
 */
using Xunit;

public unsafe class StringRoutineTests
{
    private static uint Find(string haystack, uint start, string needle)
    {
        // Pins both strings so their addresses stay valid for the native call.
        fixed (char* h = haystack)
        fixed (char* n = needle)
        {
            return Module1.FindSubstring(h, (uint)haystack.Length, start, n, (uint)needle.Length);
        }
    }

    [Fact]
    public void FindSubstringFindsFromTheStartPosition()
    {
        // Search begins at start: from 1 the "ab" at 0 is skipped and the one at 3 is found; no
        // match yields uint.MaxValue.
        Assert.Equal(3u, Find("abcab", 1u, "ab"));
        Assert.Equal(0u, Find("abcab", 0u, "ab"));
        Assert.Equal(uint.MaxValue, Find("abcab", 0u, "ac"));
        Assert.Equal(uint.MaxValue, Find("ab", 0u, "abc"));
        // From 4 only one character remains, too few for "ab".
        Assert.Equal(uint.MaxValue, Find("abcab", 4u, "ab"));
        // An empty needle matches at the start position itself.
        Assert.Equal(2u, Find("abcab", 2u, ""));
    }

    [Fact]
    public void CompareCharsOrdersByTheFirstDifference()
    {
        fixed (char* a = "abc")
        fixed (char* b = "abd")
        {
            Assert.Equal(-1, Module1.CompareChars(a, b, 3u));
            Assert.Equal(1, Module1.CompareChars(b, a, 3u));
            Assert.Equal(0, Module1.CompareChars(a, b, 2u));
        }
    }

    [Fact]
    public void WriteDecimalWritesBackwards()
    {
        sbyte* narrow = stackalloc sbyte[10];
        // Digits are written leftward, ending just before the given end, and the returned pointer
        // is the first digit: 305 fills the last three slots.
        sbyte* first = Module1.WriteDecimal(narrow + 10, 305u);
        Assert.Equal("305", new string(first, 0, (int)(narrow + 10 - first)));
        first = Module1.WriteDecimal(narrow + 10, 0u);
        Assert.Equal("0", new string(first, 0, 1));

        char* wide = stackalloc char[10];
        char* wideFirst = Module1.WriteDecimalWide(wide + 10, 305u);
        Assert.Equal("305", new string(wideFirst, 0, (int)(wide + 10 - wideFirst)));
        wideFirst = Module1.WriteDecimalWide(wide + 10, 0u);
        Assert.Equal("0", new string(wideFirst, 0, 1));
    }

    [Fact]
    public void ConvertOpenModeMapsTheModeBits()
    {
        Assert.Equal(6, Module1.ConvertOpenMode(0));
        Assert.Equal(2, Module1.ConvertOpenMode(1));
        Assert.Equal(4, Module1.ConvertOpenMode(2));
        Assert.Equal(0, Module1.ConvertOpenMode(3));
        Assert.Equal(24, Module1.ConvertOpenMode(15));
    }
}

/*
 * Checks how the module's typed allocators pick between a plain @new block and an over-aligned
 * block, and that oversized counts throw instead of wrapping. Small requests carry the requested
 * size 8 bytes before the pointer. Large ones return a 32-byte aligned pointer with the raw
 * block's address stored in the 4 bytes before it.
 */
using System;
using Xunit;

public unsafe class AllocationTests
{
    [Fact]
    public void SmallCountComesFromNewOnTheNativeHeap()
    {
        // Three 24-byte nodes make 72 bytes, which is small enough to be a plain block.
        std.CppNarrowString* nodes = Module1.AllocateNodes(null, 3u);
        // The block must lie below 0x80000000, since these tests keep native addresses in 32-bit
        // int fields.
        Assert.True(nodes != null && (ulong)nodes < 0x80000000UL);
        // The heap records the size asked of @new: 72 bytes, not an aligned block of 72 + 35.
        Assert.Equal(72u, *(uint*)((nint)nodes - 8));
        Module1.delete(nodes, 72u);

        // One tree node is 64 bytes.
        std.hp* node = Module1.AllocateTreeNodes(null, 1u);
        Assert.Equal(64u, *(uint*)((nint)node - 8));
        Module1.FreeTreeNodes(null, node);

        // A count of zero allocates nothing and returns null.
        Assert.True(Module1.AllocateNodes(null, 0u) == null);
    }

    [Fact]
    public void LargeCountIsAlignedWithTheRawBlockKeptBeforeIt()
    {
        // 2048 chars of 2 bytes are 4096 bytes, which takes the aligned path.
        char* chars = Module1.AllocateChars(null, 2048u);
        Assert.Equal(0L, (long)chars % 32);
        long raw = *(int*)((nint)chars - 4);
        // The raw block lies 4 to 35 bytes before the aligned pointer: 32 bytes of alignment slack
        // plus 4 for the stored address, less one.
        Assert.InRange((long)chars - raw, 4L, 35L);
        chars[2047] = 'z';
        // The raw block is freed with the same padded size it was allocated with.
        Module1.delete((void*)raw, 4096u + 35u);
    }

    [Fact]
    public void CountPastTheLimitFailsInsteadOfWrapping()
    {
        // 89478486 map nodes of 48 bytes are 4294967328 bytes, just past 2^32; 178956971 nodes of
        // 24 bytes are 4294967304.
        Assert.Throws<InvalidOperationException>(() => { Module1.AllocateMapNodes(null, 89478486u); });
        Assert.Throws<InvalidOperationException>(() => { Module1.AllocateNodes(null, 178956971u); });
    }
}

// Stand-in for the C runtime's allocation functions (operator new and delete, new[] and delete[],
// malloc, calloc, free) and its invalid-parameter handler: the module's native heap. The module
// keeps every address in a 32-bit field, so all blocks come from one region reserved below 2 GB
// with the C library's mmap. Each block carries its size just before it; freed blocks are kept by
// size and handed out again.
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static class NativeHeap
{
    private const int PROT_READ_WRITE = 3;
    // MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE | MAP_FIXED_NOREPLACE, the same on x86-64 and
    // arm64 Linux.
    private const int MAP_FLAGS = 0x02 | 0x20 | 0x4000 | 0x100000;
    private const uint RegionSize = 0x20000000u;
    private const uint HintStep = 0x10000000u;
    private const uint AddressLimit = 0x80000000u;

    [DllImport("libc", EntryPoint = "mmap", SetLastError = true)]
    private static extern System.IntPtr mmap(System.IntPtr addr, System.UIntPtr length, int prot, int flags, int fd, System.IntPtr offset);

    private static readonly object Lock = new object();
    private static readonly Dictionary<uint, Stack<uint>> Freed = new Dictionary<uint, Stack<uint>>();
    private static uint Next;
    private static uint Limit;

    /// <summary>
    /// Reserves the region at the first free hint from 0x10000000 up; it must end below 2 GB.
    /// </summary>
    private static void Reserve()
    {
        for (uint hint = HintStep; hint <= AddressLimit - RegionSize; hint += HintStep)
        {
            long region = (long)mmap(new System.IntPtr(hint), new System.UIntPtr(RegionSize), PROT_READ_WRITE, MAP_FLAGS, -1, System.IntPtr.Zero);
            if (region != -1L && region + RegionSize <= AddressLimit)
            {
                Next = (uint)region;
                Limit = (uint)region + RegionSize;
                return;
            }
        }
        throw new System.OutOfMemoryException("No room below 2 GB for the module's native heap.");
    }

    /// <summary>
    /// Returns a block of at least size bytes, 8-byte aligned, or null when the request can't be
    /// met.
    /// </summary>
    internal unsafe static void* Allocate(uint size)
    {
        if (size > RegionSize)
        {
            return null;
        }
        uint rounded = size + 7u & ~7u;
        lock (Lock)
        {
            Stack<uint> reusable;
            if (Freed.TryGetValue(rounded, out reusable) && reusable.Count != 0)
            {
                return (void*)reusable.Pop();
            }
            if (Limit == 0u)
            {
                Reserve();
            }
            if (Limit - Next < rounded + 8u)
            {
                return null;
            }
            uint block = Next + 8u;
            Next = block + rounded;
            *(uint*)(block - 8u) = rounded;
            return (void*)block;
        }
    }

    internal unsafe static void Free(void* block)
    {
        if (block == null)
        {
            return;
        }
        uint rounded = *(uint*)((nint)block - 8);
        lock (Lock)
        {
            Stack<uint> reusable;
            if (!Freed.TryGetValue(rounded, out reusable))
            {
                reusable = new Stack<uint>();
                Freed.Add(rounded, reusable);
            }
            reusable.Push((uint)block);
        }
    }
}

internal partial class Module1
{
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void* @new(uint p0)
    {
        return NativeHeap.Allocate(p0);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void delete(void* p0, uint p1)
    {
        NativeHeap.Free(p0);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void delete(void* p0)
    {
        NativeHeap.Free(p0);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void* NewArray(uint p0)
    {
        return NativeHeap.Allocate(p0);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void DeleteArray(void* p0, uint p1)
    {
        NativeHeap.Free(p0);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void DeleteArray(void* p0)
    {
        NativeHeap.Free(p0);
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void* malloc(uint p0)
    {
        return NativeHeap.Allocate(p0);
    }

    /// <summary>
    /// A count and size whose product passes 32 bits can't be met and give null.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void* calloc(uint p0, uint p1)
    {
        ulong bytes = (ulong)p0 * p1;
        void* block = bytes > uint.MaxValue ? null : NativeHeap.Allocate((uint)bytes);
        for (uint i = 0u; block != null && i < bytes; i++)
        {
            *((byte*)block + i) = 0;
        }
        return block;
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe static void free(void* p0)
    {
        NativeHeap.Free(p0);
    }

    /// <summary>
    /// The C runtime's handler never returns, so this stand-in throws.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static void _invalid_parameter_noinfo_noreturn()
    {
        throw new System.InvalidOperationException("Invalid parameter: an allocation could not be met.");
    }
}

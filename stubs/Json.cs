// Stand-in for JsonCpp (namespace Json) in this module's x86 layout: its types, laid out as
// ../shared/NATIVE.md gives them, and the Json::Value members the module's JSON routines call,
// written from those callers on the module's native heap (texts with malloc and free).
using System.Runtime.InteropServices;

namespace Json
{
    internal enum ValueType
    {
        nullValue = 0,
        intValue,
        uintValue,
        realValue,
        stringValue,
        booleanValue,
        arrayValue,
        objectValue
    }

    internal enum CommentPlacement
    {
        commentBefore = 0,
        commentAfterOnSameLine,
        commentAfter,
        numberOfCommentPlacement
    }

    /// <summary>
    /// +0 payload (8 bytes), +8 type and allocated bit, +12 comment slots, +16 start, +20 limit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct Value
    {
        /// <summary>
        /// A map key: +0 chars or 0, +4 policy in the low 2 bits and the length (or index) above.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct CZString
        {
            internal enum DuplicationPolicy
            {
                noDuplication = 0,
                duplicate,
                duplicateOnCopy
            }
        }

        /// <summary>
        /// One comment slot: a malloc'd text or 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct CommentInfo { }
    }

    /// <summary>
    /// The message is a std::string at +12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct Exception { }

    /// <summary>
    /// The reader: start of input at +64, end at +68, scan position at +72.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 76)]
    internal struct OurReader
    {
        [StructLayout(LayoutKind.Sequential, Size = 40)]
        internal struct ErrorInfo { }
    }
}

internal partial class Module1
{
    private unsafe static readonly System.Lazy<int> NullValue = new System.Lazy<int>(() => (int)calloc(1u, 24u));

    /// <summary>
    /// The one shared null value, created once on the native heap.
    /// </summary>
    internal unsafe static Json.Value* NullSingleton()
    {
        return (Json.Value*)NullValue.Value;
    }

    /// <summary>
    /// A malloc'd copy of the length bytes at p, then a NUL.
    /// </summary>
    internal unsafe static sbyte* DuplicateStringValue(sbyte* p, uint length)
    {
        sbyte* copy = (sbyte*)malloc(length + 1u);
        System.Buffer.MemoryCopy(p, copy, length, length);
        copy[length] = 0;
        return copy;
    }

    /// <summary>
    /// A string value's payload: a malloc'd block holding the length as a 4-byte uint, then the
    /// bytes, then a NUL.
    /// </summary>
    internal unsafe static sbyte* DuplicateAndPrefixStringValue(sbyte* p, uint length)
    {
        sbyte* block = (sbyte*)malloc(length + 5u);
        *(uint*)block = length;
        System.Buffer.MemoryCopy(p, block + 4, length, length);
        block[length + 4u] = 0;
        return block;
    }

    /// <summary>
    /// a &lt; b. Keys with no chars compare by the index at +4; keys with chars by their bytes,
    /// unsigned, over the shorter length, then the shorter first.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool CZStringLess(Json.Value.CZString* a, Json.Value.CZString* b)
    {
        if (*(int*)a == 0)
        {
            return (uint)*(int*)((nint)a + 4) < (uint)*(int*)((nint)b + 4);
        }
        return CompareBytes((sbyte*)*(int*)a, (uint)*(int*)((nint)a + 4) >> 2, (sbyte*)*(int*)b, (uint)*(int*)((nint)b + 4) >> 2) < 0;
    }

    /// <summary>
    /// Frees each comment slot's text, then the slot array.
    /// </summary>
    internal unsafe static void DeleteCommentInfos(Json.Value.CommentInfo* comments, uint count)
    {
        for (uint i = 0u; i < count; i++)
        {
            FreeCommentBlock(comments + i);
        }
        DeleteArray(comments);
    }

    /// <summary>
    /// Exchanges the 8-byte payloads and the type byte with the allocated bit.
    /// </summary>
    internal unsafe static void SwapPayload(Json.Value* a, Json.Value* b)
    {
        long payload = *(long*)a;
        *(long*)a = *(long*)b;
        *(long*)b = payload;
        int typeA = *(int*)((nint)a + 8);
        int typeB = *(int*)((nint)b + 8);
        *(int*)((nint)a + 8) = typeA & -512 | typeB & 511;
        *(int*)((nint)b + 8) = typeB & -512 | typeA & 511;
    }

    /// <summary>
    /// d takes other's type and payload: an allocated string is duplicated, an unallocated one
    /// shared; an array or object gets its own map holding a copy of every node.
    /// </summary>
    internal unsafe static void CopyPayload(Json.Value* d, Json.Value* other)
    {
        bool allocated = (*(int*)((nint)other + 8) & 256) != 0;
        Json.ValueType type = GetValueKind(other);
        InitValue(d, type, allocated);
        *(long*)d = *(long*)other;
        if (type == Json.ValueType.stringValue && allocated)
        {
            sbyte* text = (sbyte*)*(int*)other;
            *(int*)d = (int)DuplicateAndPrefixStringValue(text + 4, *(uint*)text);
        }
        else if (type == Json.ValueType.arrayValue || type == Json.ValueType.objectValue)
        {
            int map = *(int*)other;
            int head = *(int*)map;
            std.ff* copyHead = AllocateMapNodes(null, 1u);
            *(int*)((nint)copyHead + 12) = *(int*)(head + 12);
            int root = (int)CopyMapNodes((std.ff*)*(int*)(head + 4), copyHead, copyHead);
            *(int*)((nint)copyHead + 4) = root;
            *(int*)copyHead = (int)copyHead;
            *(int*)((nint)copyHead + 8) = (int)copyHead;
            for (int node = root; *(sbyte*)(node + 13) == 0; node = *(int*)node)
            {
                *(int*)copyHead = node;
            }
            for (int node = root; *(sbyte*)(node + 13) == 0; node = *(int*)(node + 8))
            {
                *(int*)((nint)copyHead + 8) = node;
            }
            int copy = (int)@new(8u);
            *(int*)copy = (int)copyHead;
            *(int*)(copy + 4) = *(int*)(map + 4);
            *(int*)d = copy;
        }
    }

    /// <summary>
    /// Copies the subtree at node under parent, with the copied map's head for nil links; returns
    /// the copy, or the head for an empty subtree.
    /// </summary>
    private unsafe static std.ff* CopyMapNodes(std.ff* node, std.ff* parent, std.ff* head)
    {
        if (*(sbyte*)((nint)node + 13) != 0)
        {
            return head;
        }
        std.ff* copy = AllocateMapNodes(null, 1u);
        *(int*)((nint)copy + 4) = (int)parent;
        *(int*)((nint)copy + 12) = *(int*)((nint)node + 12);
        CopyCZString((Json.Value.CZString*)((nint)copy + 16), (Json.Value.CZString*)((nint)node + 16));
        ConstructValue((Json.Value*)((nint)copy + 24), (Json.Value*)((nint)node + 24));
        *(int*)copy = (int)CopyMapNodes((std.ff*)*(int*)node, copy, head);
        *(int*)((nint)copy + 8) = (int)CopyMapNodes((std.ff*)*(int*)((nint)node + 8), copy, head);
        return copy;
    }

    /// <summary>
    /// Gives back what the payload owns: an allocated string's block, or an array's or object's
    /// map with every node, its head and the map itself.
    /// </summary>
    internal unsafe static void ReleasePayload(Json.Value* d)
    {
        Json.ValueType type = GetValueKind(d);
        if (type == Json.ValueType.stringValue && (*(int*)((nint)d + 8) & 256) != 0)
        {
            free((void*)*(int*)d);
        }
        else if ((type == Json.ValueType.arrayValue || type == Json.ValueType.objectValue) && *(int*)d != 0)
        {
            int map = *(int*)d;
            FreeMapNodes((std.ff*)*(int*)(*(int*)map + 4));
            FreeHeadNode((std.fi*)map);
            delete((void*)map, 8u);
        }
    }

    private unsafe static void FreeMapNodes(std.ff* node)
    {
        if (*(sbyte*)((nint)node + 13) == 0)
        {
            FreeMapNodes((std.ff*)*(int*)node);
            FreeMapNodes((std.ff*)*(int*)((nint)node + 8));
            FreeCZString((Json.Value.CZString*)((nint)node + 16));
            Clear((Json.Value*)((nint)node + 24));
            FreeMapNode(null, node);
        }
    }

    /// <summary>
    /// d gets its own copy of other's comments (a new slot array only when other has one) and
    /// other's start and limit.
    /// </summary>
    internal unsafe static void CopyMeta(Json.Value* d, Json.Value* other)
    {
        Json.Value.CommentInfo* comments = (Json.Value.CommentInfo*)*(int*)((nint)other + 12);
        Json.Value.CommentInfo* copy = null;
        if (comments != null)
        {
            copy = NewCommentSlots();
            for (int i = 0; i < 3; i++)
            {
                sbyte* text = (sbyte*)*(int*)(comments + i);
                if (text == null)
                {
                    continue;
                }
                uint length = 0u;
                while (text[length] != 0)
                {
                    length++;
                }
                *(int*)(copy + i) = (int)DuplicateStringValue(text, length);
            }
        }
        *(int*)((nint)d + 12) = (int)copy;
        *(int*)((nint)d + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)d + 20) = *(int*)((nint)other + 20);
    }

    private unsafe static Json.Value.CommentInfo* NewCommentSlots()
    {
        Json.Value.CommentInfo* slots = (Json.Value.CommentInfo*)NewArray(12u);
        for (int i = 0; i < 3; i++)
        {
            InitCommentInfo(slots + i);
        }
        return slots;
    }

    /// <summary>
    /// Looks up the member named by [begin, end): only an object has members. The key is a
    /// CZString over the bytes with noDuplication; null when no node holds that key.
    /// </summary>
    internal unsafe static Json.Value* FindKey(Json.Value* d, sbyte* begin, sbyte* end)
    {
        if (GetValueKind(d) != Json.ValueType.objectValue)
        {
            return null;
        }
        long key = (uint)begin | (long)((uint)(end - begin) << 2 | (uint)Json.Value.CZString.DuplicationPolicy.noDuplication) << 32;
        std.ez* map = (std.ez*)*(int*)d;
        std.ff* node = LowerBound(map, (Json.Value.CZString*)&key);
        if ((int)node == *(int*)map || CZStringLess((Json.Value.CZString*)&key, (Json.Value.CZString*)((nint)node + 16)))
        {
            return null;
        }
        return (Json.Value*)((nint)node + 24);
    }

    /// <summary>
    /// Stores a copy of the length bytes at text as the comment for placement, freeing the old
    /// one; the slot array is made on first use.
    /// </summary>
    internal unsafe static void SetCommentText(Json.Value* d, sbyte* text, uint length, Json.CommentPlacement placement)
    {
        if (*(int*)((nint)d + 12) == 0)
        {
            *(int*)((nint)d + 12) = (int)NewCommentSlots();
        }
        Json.Value.CommentInfo* slot = (Json.Value.CommentInfo*)*(int*)((nint)d + 12) + (int)placement;
        FreeCommentBlock(slot);
        *(int*)slot = (int)DuplicateStringValue(text, length);
    }
}

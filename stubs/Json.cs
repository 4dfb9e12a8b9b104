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

using System.Text;

/// <summary>
/// Builds the native objects the tests hand to the module, on the module's native heap.
/// </summary>
internal static unsafe class Native
{
    internal static void* Zeroed(uint size)
    {
        return Module1.calloc(1u, size);
    }

    internal static std.CppNarrowString* NarrowString(string text)
    {
        std.CppNarrowString* s = (std.CppNarrowString*)Module1.@new(24u);
        Module1.InitEmptyString(s);
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        fixed (byte* p = bytes)
        {
            Module1.AssignChars(s, (sbyte*)p, (uint)bytes.Length);
        }
        return s;
    }

    internal static std.CppWideString* WideString(string text)
    {
        std.CppWideString* s = (std.CppWideString*)Module1.@new(24u);
        Module1.InitEmptyWideString(s);
        fixed (char* p = text)
        {
            Module1.AssignWideChars(s, p, (uint)text.Length);
        }
        return s;
    }

    internal static string Text(std.CppNarrowString* s)
    {
        return StringConverter.ToCSharpString(s, 65001u);
    }

    /// <summary>
    /// A NUL-terminated copy of text on the native heap.
    /// </summary>
    internal static sbyte* CString(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text + "\0");
        byte* p = (byte*)Module1.malloc((uint)bytes.Length);
        for (int i = 0; i < bytes.Length; i++)
        {
            p[i] = bytes[i];
        }
        return (sbyte*)p;
    }
}

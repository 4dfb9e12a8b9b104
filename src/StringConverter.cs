/*
 * Turns native std::wstring, std::string and NUL-terminated byte strings into .NET strings by
 * reading the string structs' fields directly and decoding narrow bytes by code page.
 */
using System;
using System.Text;

class StringConverter
{
    unsafe public static string ToCSharpString(std.CppWideString* src)
    {
        char* data = (char*)src;

        // Under a capacity of 8 the characters sit inline at the struct's start; from 8 up they
        // are behind _Bx._Ptr.
        if (8 <= src->_Myres) {
            data = (char*)src->_Bx._Ptr;
        }
        return new string(data);
    }

    unsafe public static string ToCSharpString(std.CppNarrowString* src, UInt32 codePage)
    {
        UInt32 i = 0;
        UInt32 size = src->_Mysize;

        // Empty strings return before Decode, so they succeed even for an unsupported code page.
        if (0 == size) {
            return "";
        }

        byte[] bytes = new byte[size];

        for (i = 0; i < size; ++i) {
            sbyte* data = (sbyte*)src;
            // Same rule with 16 as the narrow threshold; exactly _Mysize bytes are copied, so
            // embedded NULs survive.
            if (16 <= src->_Myres) {
                data = (sbyte*)src->_Bx._Ptr;
            }
            bytes[i] = (byte)(data[i]);
        }

        return Decode(bytes, codePage);
    }

    /// <summary>
    /// Reads a NUL-terminated narrow string; the bytes before the NUL are decoded by the same
    /// code-page rules as the std::string overload.
    /// </summary>
    unsafe public static string ToCSharpString(sbyte* src, UInt32 codePage)
    {
        UInt32 size = 0;
        while (src[size] != 0) {
            ++size;
        }

        byte[] bytes = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy((IntPtr)src, bytes, 0, (int)size);
        return Decode(bytes, codePage);
    }

    private static string Decode(byte[] bytes, UInt32 codePage)
    {
        string result;
        switch (codePage) {
            case 65000: //utf7
                result = Encoding.UTF7.GetString(bytes);
                break;
            case 65001: //utf8
                result = Encoding.UTF8.GetString(bytes);
                break;
            // Code page 0 is the system's default code page.
            case 0:
                result = Encoding.Default.GetString(bytes);
                break;
            default:
                // Other code pages throw, even for the empty input the sbyte* overload can pass.
                throw new Exception("编码转换未实现");
        }
        return result;
    }
}

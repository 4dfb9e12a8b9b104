// Stand-in for the C runtime's and Win32's types that Module1's declarations name (their x86 sizes;
// the module only passes pointers to them, so they have no members), and for KERNEL32's
// EncodePointer and DecodePointer, which this machine does not have.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__ { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HRSRC__ { }

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct _SECURITY_ATTRIBUTES { }

[StructLayout(LayoutKind.Sequential, Size = 68)]
internal struct _STARTUPINFOW { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _PROCESS_INFORMATION { }

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct _OVERLAPPED { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct WINHTTP_CURRENT_USER_IE_PROXY_CONFIG { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _EXCEPTION_POINTERS { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _s__ThrowInfo { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct __std_exception_data { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _Mbstatet { }

[StructLayout(LayoutKind.Sequential, Size = 80)]
internal struct lconv { }

[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct _stat64 { }

/// <summary>
/// IsTrue reads its first byte only.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct ReaderTSConfig { }

internal partial class Module1
{
    /// <summary>
    /// The per-process value that EncodePointer mixes into a pointer. It is never 0, so an encoded
    /// pointer never equals the plain one.
    /// </summary>
    private static readonly long PointerCookie = new System.Random().Next(1, int.MaxValue);

    /// <summary>
    /// EncodePointer and DecodePointer protect the stored at-exit list pointers. Every read of
    /// those pointers must decode, and every write must encode.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    public unsafe static void* DecodePointer(void* _Ptr)
    {
        return (void*)((long)_Ptr ^ PointerCookie);
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    public unsafe static void* EncodePointer(void* _Ptr)
    {
        return (void*)((long)_Ptr ^ PointerCookie);
    }
}

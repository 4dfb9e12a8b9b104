/*
 * Collects native entry points and low-level helpers for a 32-bit process that runs both managed
 * and native C++ code. Many helpers reach into C++ objects through fixed byte offsets, with every
 * pointer stored as a 32-bit int. The helpers share layouts rather than state: narrow strings
 * (length at +16, capacity at +20, inline below 16), wide strings (inline below 8), vectors of
 * 24-byte strings, tree lookups, JSON reader and value fields, and AES final-block handling.
 * Updater callbacks build managed event arguments and pass them to UpdaterSingleton, while the
 * download callbacks check a static cancel flag. The last part runs module startup and shutdown: a
 * GC handle carries the current failure message, AppDomainCount and ExitGuard limit teardown to
 * one run, and exit callbacks live in an encoded, growable pointer list guarded by a monitor.
 */
using System;

using ObteRex;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for the life of the app
    /// domain, so native code can hold pointers to them. MainProgress and the other b.Progress
    /// fields go back to NotStarted through their Reset methods below.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress MainProgress;
    /// <summary>
    /// OnProcessExit switches ExitGuard from 0 to 1 with Interlocked.Exchange, so only the first
    /// caller that sees 0 runs the exit callbacks. ResetExitGuard puts it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ExitGuard;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress CurrentProgress;
    /// <summary>
    /// OnProcessExit does nothing while PendingCount is 0. ResetPendingCount sets it to that value.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int PendingCount;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress PendingProgress;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool IsCancelled;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress DownloadProgress;
    /// <summary>
    /// _initatexit_app_domain sets the app-domain exit list as a unit: begin and end both hold the
    /// encoded address of a 128-byte block, and __exit_list_size_app_domain becomes 32 entries.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal unsafe static void* __onexitend_app_domain;
    /// <summary>
    /// StateHandle holds the raw GCHandle behind the startup lock object. GetStateObject turns it
    /// back into a GCHandle value, and returns null while it is null.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal unsafe static void* StateHandle;
    /// <summary>
    /// StartupDepth counts nested EnterStartup calls. It is set to 0 when a new lock object is
    /// created, and FreeStateHandle runs when it falls back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int StartupDepth;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal unsafe static void* __onexitbegin_app_domain;

    /// <summary>
    /// The msvcp140 imports from here use ThisCall, where the first pointer argument is the native
    /// object the member runs on. Their pointer types fit the offset code further down, which
    /// stores every pointer in a 32-bit int.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyStream(std.StreamHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyList(std.ListHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyStreamBuffer(std.FileHandle* p0);

    /// <summary>
    /// GetStreamBuffer returns a stream-buffer pointer for a string-handle object. ConstructStream
    /// and ConstructList take a pointer of that type as their second argument.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.FileHandle* GetStreamBuffer(std.StringHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.StreamHandle* ConstructStream(std.StreamHandle* p0, std.FileHandle* p1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2, int p3);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.ListHandle* ConstructList(std.ListHandle* p0, std.FileHandle* p1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2, int p3);

    /// <summary>
    /// GetPutBase, GetPutNext and GetPutEnd read the three put-area pointers of a stream buffer.
    /// The two SetPutArea overloads set them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* GetPutBase(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetPutArea(std.FileHandle* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* GetPutNext(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* GetPutEnd(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.StringHandle* CopyStringHandle(std.StringHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetStreamState(std.StringHandle* p0, int p1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetPutArea(std.FileHandle* p0, sbyte* p1, sbyte* p2);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* IncrementGetNext(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.FileHandle* ConstructStreamBuffer(std.FileHandle* p0);

    /// <summary>
    /// The vcruntime140 entries are the C++ exception machinery: a size query, a throw that takes a
    /// _s__ThrowInfo descriptor, rethrow detection, and registration and filtering of exception
    /// objects.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __CxxDetectRethrow(void* p0);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static lconv* localeconv();

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void ThrowOutOfRange(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __CxxRegisterExceptionObject(void* p0, void* p1);

    /// <summary>
    /// memmove takes its byte count as uint. CopyErrorDetailPointers and CopyValuePointers pass it
    /// the byte distance between two pointers.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* memmove(void* p0, void* p1, uint p2);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __std_exception_destroy(__std_exception_data* p0);

    /// <summary>
    /// IsStreamGood returns its bool as a single byte (U1) to match the native one-byte bool. The
    /// bool parameters in the other imports are marshaled the same way.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe extern static bool IsStreamGood(std.ios_base* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int GetStreamFlags(std.ios_base* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long StreamWidth(std.ios_base* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long StreamWidth(std.ios_base* p0, long p1);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PutChar(std.FileHandle* p0, sbyte p1);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long PutChars(std.FileHandle* p0, sbyte* p1, long p2);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte GetFillChar(std.StringHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.StreamHandle* ConstructStreamBase(std.StreamHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyStreamBase(std.StreamHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.StreamHandle* GetTiedStream(std.StringHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* strchr(sbyte* p0, int p1);

    /// <summary>
    /// EntryPoint binds the managed name HasUncaughtException to the native __uncaught_exception
    /// export.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", EntryPoint = "__uncaught_exception", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool HasUncaughtException();

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static double modf(double p0, double* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static short _dtest(double* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* strtok_s(sbyte* p0, sbyte* p1, sbyte** p2);

    /// <summary>
    /// SetLastError = true on the KERNEL32 imports lets managed callers read the Win32 failure code
    /// with Marshal.GetLastWin32Error after a call that reports failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// IsNetworkAlive reports connectivity through its return value and writes connection flags to
    /// the uint it is given.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("SENSAPI.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int IsNetworkAlive(uint* p0);

    /// <summary>
    /// The libcurl imports give no CallingConvention or SetLastError, so the DllImport defaults
    /// apply. The library is located by the bare name libcurl.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void curl_slist_free_all(curl_slist* p0);

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static curl_slist* curl_slist_append(curl_slist* p0, sbyte* p1);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CloseHandle(void* p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void Sleep(uint p0);

    /// <summary>
    /// A handle from curl_easy_init is driven by curl_easy_perform and released with
    /// curl_easy_cleanup. curl_global_cleanup, which GlobalCurlCleanup calls, pairs with
    /// curl_global_init.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void curl_easy_cleanup(void* p0);

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static CURLcode curl_easy_perform(void* p0);

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* curl_easy_init();

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void curl_global_cleanup();

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static CURLcode curl_global_init(int p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetLocaleIndex(std.locale.id* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long ReadChars(std.FileHandle* p0, sbyte* p1, long p2);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long WriteChars(std.FileHandle* p0, sbyte* p1, long p2);

    /// <summary>
    /// ConvertIn and ConvertOut take a conversion state, a source range whose next pointer is
    /// written back, and a destination range with its own next pointer. The int result is the
    /// conversion status.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertIn(std.codecvt* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertOut(std.codecvt* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long ShowMany(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetStreamMode(std.FileHandle* p0, int p1);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long AvailableChars(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static sbyte* IncrementPutNext(std.FileHandle* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void ClearStreamState(std.StringHandle* p0, int p1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertUnshift(std.codecvt* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void InitBufferPointers(std.FileHandle* p0, sbyte** p1, sbyte** p2, int* p3, sbyte** p4, sbyte** p5, int* p6);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.locale* GetBufferLocale(std.FileHandle* p0, std.locale* p1);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetFacetCategory(std.locale.facet** p0, std.locale* p1);

    /// <summary>
    /// OpenFileStream takes a wide path and two int mode values and returns a C FILE pointer
    /// (_iobuf*). fread, fgetpos, fsetpos, _fseeki64 and fflush below all work on a pointer of that
    /// type.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static _iobuf* OpenFileStream(char* p0, int p1, int p2);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int _get_stream_buffer_pointers(_iobuf* p0, sbyte*** p1, sbyte*** p2, int** p3);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint fread(void* p0, uint p1, uint p2, _iobuf* p3);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int fgetpos(_iobuf* p0, long* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int _fseeki64(_iobuf* p0, long p1, int p2);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int fsetpos(_iobuf* p0, long* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int fflush(_iobuf* p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetModuleFileNameW(HINSTANCE__* p0, char* p1, uint p2);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int fputc(int p0, _iobuf* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int fgetc(_iobuf* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.locale._Locimp* GetGlobalLocale();

    /// <summary>
    /// AcquireLock and ReleaseLock bracket a section held under the standard library lock with the
    /// given index. Each acquire needs a matching release on the same _Lockit.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void ReleaseLock(std._Lockit* p0);

    [System.Runtime.InteropServices.DllImport("msvcp140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std._Lockit* AcquireLock(std._Lockit* p0, int p1);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __std_terminate();

    /// <summary>
    /// The WININET imports form one chain: InternetOpenA opens a session, InternetOpenUrlA opens a
    /// URL on it, HttpQueryInfoW and InternetReadFile read headers and body, and
    /// InternetCloseHandle releases each handle.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int InternetReadFile(void* p0, void* p1, uint p2, uint* p3);

    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int HttpQueryInfoW(void* p0, uint p1, void* p2, uint* p3, uint* p4);

    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int InternetCloseHandle(void* p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static uint GetLastError();

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int lstrlenA(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* InternetOpenUrlA(void* p0, sbyte* p1, sbyte* p2, uint p3, uint p4, uint p5);

    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int InternetSetOptionW(void* p0, uint p1, void* p2, uint p3);

    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* InternetOpenA(sbyte* p0, uint p1, sbyte* p2, sbyte* p3, uint p4);

    /// <summary>
    /// timeGetTime returns milliseconds as a uint that wraps after about 49.7 days, so elapsed
    /// times are meant to be taken with unsigned subtraction.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("WINMM.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint timeGetTime();

    [System.Runtime.InteropServices.DllImport("WININET.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int InternetGetConnectedState(uint* p0, uint p1);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void exit(int p0);

    /// <summary>
    /// CreateProcessW may write into its command-line buffer (the second argument), so that char*
    /// must point to writable memory.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateProcessW(char* p0, char* p1, _SECURITY_ATTRIBUTES* p2, _SECURITY_ATTRIBUTES* p3, int p4, uint p5, void* p6, char* p7, _STARTUPINFOW* p8, _PROCESS_INFORMATION* p9);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* fgetws(char* p0, int p1, _iobuf* p2);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int feof(_iobuf* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static _iobuf* _wfopen(char* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetTempPathW(uint p0, char* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int atoi(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int DeleteFileW(char* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long atoll(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* GlobalFree(void* p0);

    /// <summary>
    /// WinHttpGetIEProxyConfigForCurrentUser fills a WINHTTP_CURRENT_USER_IE_PROXY_CONFIG whose
    /// string members are released with GlobalFree, which is declared just above.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("WINHTTP.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int WinHttpGetIEProxyConfigForCurrentUser(WINHTTP_CURRENT_USER_IE_PROXY_CONFIG* p0);

    /// <summary>
    /// The resource API works in this order: FindResourceW returns an HRSRC__, and LoadResource and
    /// SizeofResource then take that handle together with the module handle.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HRSRC__* FindResourceW(HINSTANCE__* p0, char* p1, char* p2);

    /// <summary>
    /// The CryptoAPI imports hold provider and hash handles as uint, which matches the 32-bit
    /// pointers used throughout. The usual sequence is CryptAcquireContextW, CryptCreateHash,
    /// CryptHashData and CryptGetHashParam, then CryptDestroyHash and CryptReleaseContext.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ADVAPI32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CryptGetHashParam(uint p0, uint p1, byte* p2, uint* p3, uint p4);

    [System.Runtime.InteropServices.DllImport("ADVAPI32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static int CryptDestroyHash(uint p0);

    [System.Runtime.InteropServices.DllImport("ADVAPI32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CryptHashData(uint p0, byte* p1, uint p2, uint p3);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [System.Runtime.InteropServices.DllImport("ADVAPI32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static int CryptReleaseContext(uint p0, uint p1);

    [System.Runtime.InteropServices.DllImport("ADVAPI32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CryptCreateHash(uint p0, uint p1, uint p2, uint p3, uint* p4);

    [System.Runtime.InteropServices.DllImport("ADVAPI32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CryptAcquireContextW(uint* p0, char* p1, char* p2, uint p3, uint p4);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int _wstat64(char* p0, _stat64* p1);

    /// <summary>
    /// Version data is read in three steps: GetFileVersionInfoSizeW gives the buffer size,
    /// GetFileVersionInfoW fills the buffer, and VerQueryValueW returns a pointer into it that is
    /// valid only while that buffer lives.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VERSION.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int VerQueryValueW(void* p0, char* p1, void** p2, uint* p3);

    [System.Runtime.InteropServices.DllImport("VERSION.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int GetFileVersionInfoW(char* p0, uint p1, uint p2, void* p3);

    [System.Runtime.InteropServices.DllImport("VERSION.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetFileVersionInfoSizeW(char* p0, uint* p1);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetFileAttributesW(char* p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HINSTANCE__* GetModuleHandleW(char* p0);

    [System.Runtime.InteropServices.DllImport("vcruntime140.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void terminate();

    /// <summary>
    /// Unlike the imports above, these last declarations carry only MethodImpl attributes and no
    /// DllImport.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* _getFiberPtrId();

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void abort();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void __security_init_cookie();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_wait(uint p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_notify();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_unlock();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_lock();

    /// <summary>
    /// The body is empty, so the iterator passed in is left untouched.
    /// </summary>
    internal unsafe static void OrphanIterator(std._Iterator_base12* d)
    {
    }

    /// <summary>
    /// Scans a JSON number from the reader's current position (offset 72) toward the end (offset
    /// 68), and leaves the current position on the first byte that is not part of the number. It
    /// accepts digits, then an optional '.' with digits, then an optional 'e' or 'E' with an
    /// optional sign and digits. It does no validation of its own: text such as '1.' simply ends
    /// the scan. When checkInf is set and the next byte is 'I', it steps past that byte and returns
    /// false; every other path returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool ReadNumberToken(Json.OurReader* d, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool checkInf)
    {
        // The first pass of the loop writes p back unchanged. So a number that begins with a
        // non-digit, such as '-', leaves the position where it was.
        sbyte* p = (sbyte*)*(int*)((nint)d + 72);
        if (checkInf && (nint)p != *(int*)((nint)d + 68) && *p == 73)
        {
            *(int*)((nint)d + 72) = (int)(p + 1);
            return false;
        }
        // w is seeded with '0' (48) only so the loop is entered. Each pass saves the position
        // before reading, so when a non-digit is read, the saved position points at it. Example:
        // with '42,' the position ends on the ','.
        sbyte w = 48;
        while (w <= 57)
        {
            *(int*)((nint)d + 72) = (int)p;
            sbyte n;
            // Reads are bounded by the end pointer at offset 68. At the end, a 0 byte is used
            // instead and p does not advance, so every test below treats the end as a terminator.
            if ((nuint)p < (uint)*(int*)((nint)d + 68))
            {
                n = *p;
                p++;
            }
            else
            {
                n = 0;
            }
            w = n;
            if (n < 48)
            {
                break;
            }
        }
        // After a '.' (46), the position moves past it and one byte is read here. That way '1.e5'
        // still reaches the exponent test, with w holding 'e'.
        if (w == 46)
        {
            *(int*)((nint)d + 72) = (int)p;
            uint mx = (uint)*(int*)((nint)d + 68);
            sbyte x;
            if ((nuint)p < mx)
            {
                x = *p;
                p++;
            }
            else
            {
                x = 0;
            }
            w = x;
            // Only a byte at or above '0' starts the fraction loop. The while condition then stops
            // at any byte above '9', so letters end the digits as well.
            if (x >= 48)
            {
                while (w <= 57)
                {
                    *(int*)((nint)d + 72) = (int)p;
                    sbyte c;
                    if ((nuint)p < mx)
                    {
                        c = *p;
                        p++;
                    }
                    else
                    {
                        c = 0;
                    }
                    w = c;
                    if (c < 48)
                    {
                        break;
                    }
                }
            }
        }
        // For 'e' or 'E' (101 or 69), the position moves past the letter, and then one optional
        // '+' or '-' (43 or 45) is taken the same way. Example: in '2E-7 ' the scan ends with the
        // position on the space.
        if (w == 101 || w == 69)
        {
            *(int*)((nint)d + 72) = (int)p;
            uint mx = (uint)*(int*)((nint)d + 68);
            sbyte o;
            if ((nuint)p < mx)
            {
                o = *p;
                p++;
            }
            else
            {
                o = 0;
            }
            w = o;
            if (o == 43 || o == 45)
            {
                *(int*)((nint)d + 72) = (int)p;
                sbyte p2;
                if ((nuint)p < mx)
                {
                    p2 = *p;
                    p++;
                }
                else
                {
                    p2 = 0;
                }
                w = p2;
            }
            if (w >= 48)
            {
                while (w <= 57)
                {
                    *(int*)((nint)d + 72) = (int)p;
                    sbyte q;
                    if ((nuint)p < mx)
                    {
                        q = *p;
                        p++;
                    }
                    else
                    {
                        q = 0;
                    }
                    w = q;
                    if (q < 48)
                    {
                        break;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Counts line breaks from the document start (offset 64) up to location and reports both
    /// numbers 1-based. A CR, an LF, or a CR followed by LF each count as one break, and t tracks
    /// the first byte after the latest break. Example: in 'a\nbc' with location at 'c', one break
    /// is seen and t points at 'b', so line is 2 and column is 3 - 2 + 1 = 2.
    /// </summary>
    internal unsafe static void GetLineAndColumn(Json.OurReader* d, sbyte* location, int* line, int* column)
    {
        sbyte* p = (sbyte*)*(int*)((nint)d + 64);
        sbyte* t = p;
        *line = 0;
        if (p < location)
        {
            while ((nint)p != *(int*)((nint)d + 68))
            {
                sbyte c = *p;
                p++;
                if (c == 13)
                {
                    // The LF after a CR is skipped before t is set, so the pair counts as one
                    // break.
                    if (*p == 10)
                    {
                        p++;
                    }
                    t = p;
                    *line = *line + 1;
                }
                else if (c == 10)
                {
                    t = p;
                    *line = *line + 1;
                }
                // The end test at offset 68 runs before each byte and the location test after it,
                // so the scan stops at whichever comes first.
                if (p >= location)
                {
                    break;
                }
            }
        }
        *column = (int)(location - t + 1);
        *line = *line + 1;
    }

    /// <summary>
    /// The body is empty, so releasing this storage has no effect here.
    /// </summary>
    internal unsafe static void ReleaseStorage(std.bu* d)
    {
    }

    /// <summary>
    /// Tears down the embedded subobject at offset 80 in two steps: the ios part through
    /// DestroyIos, then the same address as a string handle.
    /// </summary>
    internal unsafe static void ReleaseErrors(std.bw* d)
    {
        std.bw* thiss = (std.bw*)((nint)d + 80);
        DestroyIos(thiss);
        DestroyStringHandle((std.StringHandle*)thiss);
    }

    /// <summary>
    /// All teardown is left to TidyStringVector.
    /// </summary>
    internal unsafe static void DestroyStringVector(std.StringVector* d)
    {
        TidyStringVector(d);
    }

    /// <summary>
    /// A narrow string keeps its length at offset 16 and its capacity at offset 20. With capacity
    /// 16 or more, offset 0 holds a pointer to heap characters. Otherwise up to 15 characters sit
    /// inline starting at offset 0. Every accessor here repeats this test before touching
    /// characters, and the lengths passed to CompareBytes come from offset 16, not from a terminator.
    /// </summary>
    internal unsafe static int CompareStrings(std.CppNarrowString* d, std.CppNarrowString* _Right)
    {
        sbyte* q = (sbyte*)_Right;
        if ((uint)*(int*)((nint)_Right + 20) >= 16u)
        {
            q = (sbyte*)*(int*)_Right;
        }
        sbyte* p = (sbyte*)d;
        if ((uint)*(int*)((nint)d + 20) >= 16u)
        {
            p = (sbyte*)*(int*)d;
        }
        return CompareBytes(p, (uint)*(int*)((nint)d + 16), q, (uint)*(int*)((nint)_Right + 16));
    }

    /// <summary>
    /// Returns the start of the characters under the inline-or-heap rule. In the inline case the
    /// pointer is inside the string object, so it stays valid only as long as that object does.
    /// </summary>
    internal unsafe static sbyte* GetCString(std.CppNarrowString* d)
    {
        sbyte* p = (sbyte*)d;
        if ((uint)*(int*)((nint)d + 20) >= 16u)
        {
            p = (sbyte*)*(int*)d;
        }
        return p;
    }

    /// <summary>
    /// Same resolution as GetCString. SetSize keeps this buffer zero-terminated at the stored
    /// length.
    /// </summary>
    internal unsafe static sbyte* GetData(std.CppNarrowString* d)
    {
        sbyte* o = (sbyte*)d;
        if ((uint)*(int*)((nint)d + 20) >= 16u)
        {
            o = (sbyte*)*(int*)d;
        }
        return o;
    }

    /// <summary>
    /// The count passed to AppendChars is the right string's stored length from offset 16, not a
    /// scan for a terminator.
    /// </summary>
    internal unsafe static std.CppNarrowString* Append(std.CppNarrowString* d, std.CppNarrowString* _Right)
    {
        sbyte* h = (sbyte*)_Right;
        if ((uint)*(int*)((nint)_Right + 20) >= 16u)
        {
            h = (sbyte*)*(int*)_Right;
        }
        return AppendChars(d, h, (uint)*(int*)((nint)_Right + 16));
    }

    /// <summary>
    /// Assigning a string to itself returns at once, so AssignChars is never called with d equal to
    /// _Right.
    /// </summary>
    internal unsafe static std.CppNarrowString* AssignString(std.CppNarrowString* d, std.CppNarrowString* _Right)
    {
        if ((nint)d != (nint)_Right)
        {
            sbyte* k = (sbyte*)_Right;
            if ((uint)*(int*)((nint)_Right + 20) >= 16u)
            {
                k = (sbyte*)*(int*)_Right;
            }
            AssignChars(d, k, (uint)*(int*)((nint)_Right + 16));
        }
        return d;
    }

    /// <summary>
    /// Moves the get position back by one when allowed and returns the put-back value, with -1
    /// mapped to 0; otherwise it returns -1. A step back needs a get area that is not at its base.
    /// It also needs _Meta to be -1, to equal the previous byte, or the bit with value 2 in the
    /// word at offset 60 to be clear. Only in that last case can the buffer byte be overwritten
    /// with a different value.
    /// </summary>
    internal unsafe static int PutBackFail(std.cc* d, int _Meta)
    {
        sbyte* l1 = GetGetNext((std.FileHandle*)d);
        if (l1 != null && l1 > GetGetBase((std.FileHandle*)d))
        {
            if (-1 == _Meta || (sbyte)_Meta == *(l1 - 1) || (*(int*)((nint)d + 60) & 2) == 0)
            {
                BumpGetNext((std.FileHandle*)d, -1);
                if (-1 != _Meta)
                {
                    *GetGetNext((std.FileHandle*)d) = (sbyte)_Meta;
                }
                return _Meta != -1 ? _Meta : 0;
            }
        }
        return -1;
    }

    /// <summary>
    /// The body is empty, so the tree argument is not touched.
    /// </summary>
    internal unsafe static void ReleaseTree(std.cj* d)
    {
    }

    internal unsafe static void DestroyFeaturesPointer(std.cr* d)
    {
        DeleteFeaturesPointer(d);
    }

    /// <summary>
    /// Allocates room for _Count records of 40 bytes each. 107374182 is 4294967295 / 40 rounded
    /// down, so any larger count is given a size of uint.MaxValue and sent to AllocateAligned.
    /// Sizes below 4096 bytes use plain new, and a size of 0 returns null without allocating.
    /// Example: 100 records are 4000 bytes and use new; 103 records are 4120 bytes and go to
    /// AllocateAligned.
    /// </summary>
    internal unsafe static Json.OurReader.ErrorInfo* AllocateErrorDetails(std.cs* d, uint _Count)
    {
        uint _Bytes = _Count * 40u;
        if (107374182u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (Json.OurReader.ErrorInfo*)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (Json.OurReader.ErrorInfo*)AllocateAligned(_Bytes);
    }

    internal unsafe static void DestroyOwnedPointer(std.ct* d)
    {
        DeleteOwnedPointer(d);
    }

    /// <summary>
    /// Lowers the count at offset 16 and clears the word at offset 12 when the count reaches 0. A
    /// count already at 0 becomes -1 and leaves offset 12 as it was.
    /// </summary>
    internal unsafe static void DecrementUseCount(std.bz* d)
    {
        *(int*)((nint)d + 16) = *(int*)((nint)d + 16) - 1;
        if (*(int*)((nint)d + 16) == 0)
        {
            *(int*)((nint)d + 12) = 0;
        }
    }

    internal unsafe static void ReleaseNarrowBuffer(std.cn._Bxty* d)
    {
    }

    /// <summary>
    /// Puts the string into its empty inline form. Capacity 15 is below the 16 that switches to
    /// heap storage, and the terminator sits in the first inline byte. A heap buffer held before is
    /// not freed here.
    /// </summary>
    internal unsafe static void InitEmptyString(std.CppNarrowString* d)
    {
        *(int*)((nint)d + 16) = 0;
        *(int*)((nint)d + 20) = 15;
        *(sbyte*)d = 0;
    }

    /// <summary>
    /// Stores the new length and writes a terminator at that index of the active buffer. Nothing is
    /// grown or checked, so _Newsize must not exceed the capacity at offset 20.
    /// </summary>
    internal unsafe static void SetSize(std.CppNarrowString* d, uint _Newsize)
    {
        *(int*)((nint)d + 16) = (int)_Newsize;
        sbyte* u = (sbyte*)d;
        if ((uint)*(int*)((nint)d + 20) >= 16u)
        {
            u = (sbyte*)*(int*)d;
        }
        *(u + (int)_Newsize) = 0;
    }

    /// <summary>
    /// Returns the fixed limit 2147483647 without reading d.
    /// </summary>
    internal unsafe static uint GetMaxSize(std.CppNarrowString* d)
    {
        return 2147483647u;
    }

    internal unsafe static void ReleaseAllocator(std.cu* d)
    {
    }

    /// <summary>
    /// Returns d reinterpreted as the allocator type, so the allocator is taken to sit at the start
    /// of the object.
    /// </summary>
    internal unsafe static std.cw* GetAllocator(std.co* d)
    {
        return (std.cw*)d;
    }

    /// <summary>
    /// Uses the same allocation policy as AllocateErrorDetails for 4-byte pointers. 1073741823 is
    /// the largest count whose size (count shifted left by 2) fits in 32 bits. Example: 1000
    /// pointers need 4000 bytes and use new; 1024 need 4096 and use AllocateAligned.
    /// </summary>
    internal unsafe static Json.OurReader.ErrorInfo** AllocateErrorDetailPointers(std.cx* d, uint _Count)
    {
        uint _Bytes = _Count << 2;
        if (1073741823u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (Json.OurReader.ErrorInfo**)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (Json.OurReader.ErrorInfo**)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Frees the 8-byte object whose pointer is stored at offset 0, then zeroes that slot, so a
    /// later call finds a zero pointer.
    /// </summary>
    internal unsafe static void DeleteFeaturesPointer(std.cr* d)
    {
        delete((void*)*(int*)d, 8u);
        *(int*)d = 0;
    }

    /// <summary>
    /// Does the same as DeleteFeaturesPointer for another owner type: it frees an 8-byte object and
    /// zeroes the stored pointer.
    /// </summary>
    internal unsafe static void DeleteOwnedPointer(std.ct* d)
    {
        delete((void*)*(int*)d, 8u);
        *(int*)d = 0;
    }

    /// <summary>
    /// Allocates _Count Json.Value pointers with the same 4-byte sizing and 4096-byte split as
    /// AllocateErrorDetailPointers.
    /// </summary>
    internal unsafe static Json.Value** AllocateValuePointers(std.cz* d, uint _Count)
    {
        uint _Bytes = _Count << 2;
        if (1073741823u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (Json.Value**)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (Json.Value**)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Maps one bit set to another. Bit 1 clear gives 4, bit 2 clear adds 2, bit 8 carries over as
    /// 8, and bit 4 becomes 16. Example: mode 1 gives 2, mode 2 gives 4, mode 3 gives 0, and mode 9
    /// (1 plus 8) gives 2 | 8 = 10.
    /// </summary>
    internal static int ConvertOpenMode(int _Mode)
    {
        int _Result = (_Mode & 1) != 0 ? 0 : 4;
        if ((_Mode & 2) == 0)
        {
            _Result |= 2;
        }
        if ((_Mode & 8) != 0)
        {
            _Result |= 8;
        }
        if ((_Mode & 4) != 0)
        {
            _Result |= 16;
        }
        return _Result;
    }

    /// <summary>
    /// Allocates _Count pointers to pointers with the same 4-byte sizing as the other pointer
    /// allocators.
    /// </summary>
    internal unsafe static Json.Value*** AllocateValuePointerPointers(std.cy* d, uint _Count)
    {
        uint _Bytes = _Count << 2;
        if (1073741823u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (Json.Value***)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (Json.Value***)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Allocates 8-byte container proxies. 536870911 is the largest count whose size (count shifted
    /// left by 3) fits in 32 bits. Up to 511 proxies (4088 bytes) use plain new; 512 proxies reach
    /// 4096 bytes and use AllocateAligned.
    /// </summary>
    internal unsafe static std._Container_proxy* AllocateContainerProxies(std.db* d, uint _Count)
    {
        uint _Bytes = _Count << 3;
        if (536870911u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (std._Container_proxy*)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (std._Container_proxy*)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Writes the first-character address into the iterator at _Result and returns _Result, so no
    /// iterator is allocated here.
    /// </summary>
    internal unsafe static std.df* GetBegin(std.CppNarrowString* d, std.df* _Result)
    {
        sbyte* t = (sbyte*)d;
        if ((uint)*(int*)((nint)d + 20) >= 16u)
        {
            t = (sbyte*)*(int*)d;
        }
        *(int*)_Result = (int)t;
        return _Result;
    }

    /// <summary>
    /// Allocates 35 extra bytes, rounds the address up to a 32-byte boundary, and stores the raw
    /// block address in the 4 bytes just below the aligned pointer. The 35 covers up to 31 bytes of
    /// rounding plus that 4-byte slot. Example: a raw block at 0x1004 gives 0x1027 &amp; 0xFFFFFFE0
    /// = 0x1020, and 0x1004 is stored at 0x101C.
    /// </summary>
    internal unsafe static void* AllocateAligned(uint _Bytes)
    {
        uint _Block_size = _Bytes + 35u;
        // If adding 35 wraps past uint.MaxValue, the size is raised to uint.MaxValue so the
        // allocation cannot return a block that is too small.
        if (_Block_size <= _Bytes)
        {
            _Block_size = uint.MaxValue;
        }
        uint _Ptr_container = (uint)@new(_Block_size);
        if (_Ptr_container != 0u)
        {
            void* aligned = (void*)(_Ptr_container + 35u & 4294967264u);
            *(int*)((nint)aligned - 4) = (int)_Ptr_container;
            return aligned;
        }
        // A null block leads to _invalid_parameter_noinfo_noreturn. The null return after it is
        // reached only if that call comes back.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// Copies the pointers in [_First, _Last) to _Dest with memmove, which allows the two ranges to
    /// overlap. It returns the address just past the last copied pointer. An empty range copies
    /// nothing and returns _Dest.
    /// </summary>
    internal unsafe static Json.OurReader.ErrorInfo** CopyErrorDetailPointers(Json.OurReader.ErrorInfo** _First, Json.OurReader.ErrorInfo** _Last, Json.OurReader.ErrorInfo** _Dest)
    {
        uint _Diff = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, _Diff);
        return (Json.OurReader.ErrorInfo**)((nint)_Dest + (int)_Diff);
    }

    /// <summary>
    /// Works like CopyErrorDetailPointers, for Json.Value** elements.
    /// </summary>
    internal unsafe static Json.Value*** CopyValuePointers(Json.Value*** _First, Json.Value*** _Last, Json.Value*** _Dest)
    {
        uint _Diff = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, _Diff);
        return (Json.Value***)((nint)_Dest + (int)_Diff);
    }

    /// <summary>
    /// The message is a narrow string embedded at offset 12 of the exception object. The result
    /// follows the same inline-or-heap rule as GetCString.
    /// </summary>
    internal unsafe static sbyte* GetExceptionMessage(Json.Exception* d)
    {
        std.CppNarrowString* thiss = (std.CppNarrowString*)((nint)d + 12);
        sbyte* t = (sbyte*)thiss;
        if ((uint)*(int*)((nint)thiss + 20) >= 16u)
        {
            t = (sbyte*)*(int*)thiss;
        }
        return t;
    }

    /// <summary>
    /// Sets the comment pointer to null and returns d.
    /// </summary>
    internal unsafe static Json.Value.CommentInfo* InitCommentInfo(Json.Value.CommentInfo* d)
    {
        *(int*)d = 0;
        return d;
    }

    /// <summary>
    /// Frees the comment text with free when the pointer at offset 0 is set. The pointer itself is
    /// left as it was.
    /// </summary>
    internal unsafe static void FreeCommentBlock(Json.Value.CommentInfo* d)
    {
        uint _Ptr_container = (uint)*(int*)d;
        if (_Ptr_container != 0u)
        {
            free((void*)_Ptr_container);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Json.Value.CZString* CopyCZString(Json.Value.CZString* ths, Json.Value.CZString* other)
    {
        // Offset 0 holds the character pointer. The word at offset 4 packs a two-bit policy in its
        // low bits and a length in the upper 30 bits, which are read back by shifting right by 2.
        uint _Tmp1 = (uint)*(int*)((nint)other + 4);
        uint _Tmp3 = (uint)*(int*)other;
        sbyte* _Tmp5;
        // New storage is made through DuplicateStringValue only when the policy bits are nonzero and a pointer
        // exists. Otherwise the copy shares the same pointer.
        if ((_Tmp1 & 3u) != 0u && _Tmp3 != 0u)
        {
            _Tmp5 = DuplicateStringValue((sbyte*)_Tmp3, _Tmp1 >> 2);
        }
        else
        {
            _Tmp5 = (sbyte*)*(int*)other;
        }
        *(int*)ths = (int)_Tmp5;
        uint t;
        Json.Value.CZString.DuplicationPolicy _Tmp4;
        // When other has a pointer, the copy's policy is duplicate if any policy bit was set and
        // noDuplication if none was. Without a pointer, the policy bits are copied as they are.
        if (*(int*)other != 0)
        {
            t = (uint)*(int*)((nint)other + 4);
            _Tmp4 = (t & 3u) != 0u ? Json.Value.CZString.DuplicationPolicy.duplicate : Json.Value.CZString.DuplicationPolicy.noDuplication;
        }
        else
        {
            t = (uint)*(int*)((nint)other + 4);
            _Tmp4 = (Json.Value.CZString.DuplicationPolicy)(int)(t & 3u);
        }
        *(int*)((nint)ths + 4) = ((int)t ^ (int)_Tmp4) & 3 ^ (int)t;
        return ths;
    }

    /// <summary>
    /// Frees the characters only when a pointer is present and the policy bits equal exactly 1. Any
    /// other policy value frees nothing.
    /// </summary>
    internal unsafe static void FreeCZString(Json.Value.CZString* d)
    {
        uint _Ptr_container1 = (uint)*(int*)d;
        if (_Ptr_container1 != 0u && (*(int*)((nint)d + 4) & 3) == 1)
        {
            free((void*)_Ptr_container1);
        }
    }

    /// <summary>
    /// The int is widened to long, so a negative value is sign-extended across all 8 payload bytes.
    /// Example: -1 is stored as 0xFFFFFFFFFFFFFFFF.
    /// </summary>
    internal unsafe static Json.Value* ConstructValue(Json.Value* d, int value)
    {
        InitValue(d, Json.ValueType.intValue, false);
        *(long*)d = value;
        return d;
    }

    internal unsafe static Json.Value* ConstructValue(Json.Value* d, long value)
    {
        InitValue(d, Json.ValueType.intValue, false);
        *(long*)d = value;
        return d;
    }

    /// <summary>
    /// The unsigned value is stored as the same 64-bit pattern. A value above long.MaxValue would
    /// read back as negative if taken as long, so only the uintValue tag tells the two apart.
    /// </summary>
    internal unsafe static Json.Value* ConstructValue(Json.Value* d, ulong value)
    {
        InitValue(d, Json.ValueType.uintValue, false);
        *(long*)d = (long)value;
        return d;
    }

    internal unsafe static Json.Value* ConstructValue(Json.Value* d, double value)
    {
        InitValue(d, Json.ValueType.realValue, false);
        *(double*)d = value;
        return d;
    }

    internal unsafe static Json.Value* ConstructValue(Json.Value* d, std.CppNarrowString* value)
    {
        // Marked allocated because the payload becomes the pointer to new storage returned by DuplicateAndPrefixStringValue.
        InitValue(d, Json.ValueType.stringValue, true);
        uint _W = (uint)*(int*)((nint)value + 16);
        sbyte* _Tmp9 = (sbyte*)value;
        if ((uint)*(int*)((nint)value + 20) >= 16u)
        {
            _Tmp9 = (sbyte*)*(int*)value;
        }
        *(int*)d = (int)DuplicateAndPrefixStringValue(_Tmp9, _W);
        return d;
    }

    /// <summary>
    /// The bool is stored as one byte at the start of the payload.
    /// </summary>
    internal unsafe static Json.Value* ConstructValue(Json.Value* d, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
    {
        InitValue(d, Json.ValueType.booleanValue, false);
        *(bool*)d = value;
        return d;
    }

    /// <summary>
    /// Copies the payload first through CopyPayload, then the remaining fields through CopyMeta.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Json.Value* ConstructValue(Json.Value* d, Json.Value* other)
    {
        CopyPayload(d, other);
        CopyMeta(d, other);
        return d;
    }

    /// <summary>
    /// Order: ReleasePayload runs first, then the comments array (3 entries) is released if present, and last
    /// the 8-byte payload is zeroed.
    /// </summary>
    internal unsafe static void Clear(Json.Value* d)
    {
        ReleasePayload(d);
        Json.Value.CommentInfo* _Ptr_container3 = (Json.Value.CommentInfo*)*(int*)((nint)d + 12);
        if (_Ptr_container3 != null)
        {
            DeleteCommentInfos(_Ptr_container3, 3u);
        }
        *(long*)d = 0L;
    }

    /// <summary>
    /// After SwapPayload, the comments pointer and the offsets at 16 and 20 are exchanged field by field,
    /// so each value keeps its own metadata after the swap.
    /// </summary>
    internal unsafe static void SwapWith(Json.Value* d, Json.Value* other)
    {
        SwapPayload(d, other);
        int _Age;
        int _Tmp14;
        int s = *(int*)((nint)d + 12);
        *(int*)((nint)d + 12) = *(int*)((nint)other + 12);
        *(int*)((nint)other + 12) = s;
        _Age = *(int*)((nint)d + 16);
        *(int*)((nint)d + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)other + 16) = _Age;
        _Tmp14 = *(int*)((nint)d + 20);
        *(int*)((nint)d + 20) = *(int*)((nint)other + 20);
        *(int*)((nint)other + 20) = _Tmp14;
    }

    /// <summary>
    /// The type is the low byte of the word at offset 8. The higher bits of that word, which
    /// include the allocated flag, are ignored here.
    /// </summary>
    internal unsafe static Json.ValueType GetValueKind(Json.Value* d)
    {
        return (Json.ValueType)(sbyte)*(int*)((nint)d + 8);
    }

    /// <summary>
    /// Packs the word at offset 8: bits 0 to 7 hold the type, bit 8 the allocated flag, and bits 9
    /// and up are kept from before (the mask -512 clears bits 0 to 8). Example: an old word 0x600
    /// with type 4 and allocated true becomes 0x600 | 0x100 | 4 = 0x704. The comments pointer and
    /// both offsets are cleared, but the payload at offset 0 is not.
    /// </summary>
    internal unsafe static void InitValue(Json.Value* d, Json.ValueType type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool allocated)
    {
        *(int*)((nint)d + 8) = (allocated ? 1 : 0) << 8 | *(int*)((nint)d + 8) & -512 | (int)type & 255;
        *(int*)((nint)d + 12) = 0;
        *(int*)((nint)d + 16) = 0;
        *(int*)((nint)d + 20) = 0;
    }

    /// <summary>
    /// A missing key yields whatever NullSingleton() returns, not null. FindMember is the variant that passes
    /// the lookup result back unchanged.
    /// </summary>
    internal unsafe static Json.Value* GetMember(Json.Value* d, sbyte* key)
    {
        // The key must be zero-terminated. Its length is found by scanning, and FindKey receives
        // the range [key, key + length), which is empty for an empty key.
        sbyte* t = key;
        while (*t != 0)
        {
            t++;
        }
        int _Count = (int)(t - key);
        Json.Value* _Tmp31 = FindKey(d, key, key + _Count);
        if (_Tmp31 == null)
        {
            return NullSingleton();
        }
        return _Tmp31;
    }

    internal unsafe static Json.Value* FindMember(Json.Value* d, sbyte* key)
    {
        sbyte* t = key;
        while (*t != 0)
        {
            t++;
        }
        int _Count = (int)(t - key);
        return FindKey(d, key, key + _Count);
    }

    /// <summary>
    /// Uses the string's stored length, so no terminator scan is done. Unlike the char* overload, a
    /// missing key returns FindKey's null result rather than NullSingleton().
    /// </summary>
    internal unsafe static Json.Value* GetMember(Json.Value* d, std.CppNarrowString* key)
    {
        sbyte* t = (sbyte*)key;
        if ((uint)*(int*)((nint)key + 20) >= 16u)
        {
            t = (sbyte*)*(int*)key;
        }
        uint _Count = (uint)*(int*)((nint)key + 16);
        return FindKey(d, t, t + (int)_Count);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsMember(Json.Value* d, sbyte* key)
    {
        // True exactly when FindKey finds the key. The key is measured by scanning to its
        // terminator.
        sbyte* t = key;
        while (*t != 0)
        {
            t++;
        }
        int _Count = (int)(t - key);
        return FindKey(d, key, key + _Count) != null;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsMember(Json.Value* d, std.CppNarrowString* key)
    {
        sbyte* t = (sbyte*)key;
        if ((uint)*(int*)((nint)key + 20) >= 16u)
        {
            t = (sbyte*)*(int*)key;
        }
        uint _Count = (uint)*(int*)((nint)key + 16);
        return FindKey(d, t, t + (int)_Count) != null;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsStringValue(Json.Value* d)
    {
        // Each type test compares the low byte at offset 8 with a fixed tag: 4 here, 6 for arrays
        // and 7 for objects.
        return (sbyte)*(int*)((nint)d + 8) == 4;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsArrayValue(Json.Value* d)
    {
        return (sbyte)*(int*)((nint)d + 8) == 6;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsObjectValue(Json.Value* d)
    {
        return (sbyte)*(int*)((nint)d + 8) == 7;
    }

    internal unsafe static void SetComment(Json.Value* d, std.CppNarrowString* comment, Json.CommentPlacement placement)
    {
        // Passes the comment's stored length along with its characters to SetCommentText, so no
        // terminator scan takes place.
        uint _Count = (uint)*(int*)((nint)comment + 16);
        sbyte* _Tmp76 = (sbyte*)comment;
        if ((uint)*(int*)((nint)comment + 20) >= 16u)
        {
            _Tmp76 = (sbyte*)*(int*)comment;
        }
        SetCommentText(d, _Tmp76, _Count, placement);
    }

    /// <summary>
    /// Stores the start offset at offset 16. SetOffsetLimit stores the limit at offset 20, and
    /// InitValue resets both to 0.
    /// </summary>
    internal unsafe static void SetOffsetStart(Json.Value* d, int start)
    {
        *(int*)((nint)d + 16) = start;
    }

    internal unsafe static void SetOffsetLimit(Json.Value* d, int limit)
    {
        *(int*)((nint)d + 20) = limit;
    }

    /// <summary>
    /// Capacity is (end of storage at +8 minus first at +0) / 24 bytes per string. This method only
    /// grows and never shrinks. Above 178956970 elements ThrowVectorTooLong is called before ReallocateStringVector.
    /// </summary>
    internal unsafe static void Reserve(std.StringVector* d, uint _Newcapacity)
    {
        // Example: 240 bytes of storage is a capacity of 10, so a request for 10 returns at once
        // and a request for 11 reallocates.
        if (_Newcapacity > (uint)((*(int*)((nint)d + 8) - *(int*)d) / 24))
        {
            // 178956970 is 4294967295 / 24 rounded down, the largest element count whose byte size
            // fits in 32 bits.
            if (_Newcapacity > 178956970u)
            {
                ThrowVectorTooLong();
            }
            ReallocateStringVector(d, _Newcapacity);
        }
    }

    /// <summary>
    /// Offset +4 is one past the last element and +8 is the end of storage. When they are equal the
    /// vector is full, and PushBackReallocate takes the reallocating path. Otherwise the string is built in place
    /// and the end advances by one 24-byte element.
    /// </summary>
    internal unsafe static void PushBack(std.StringVector* d, std.CppNarrowString* t)
    {
        uint _Size = (uint)*(int*)((nint)d + 4);
        if (*(int*)((nint)d + 8) != (int)_Size)
        {
            // The value read from offset 4 is the address one past the last string. The new string
            // is built there before that end pointer moves forward.
            ConstructStringAt(_Size, t);
            *(int*)((nint)d + 4) = *(int*)((nint)d + 4) + 24;
        }
        else
        {
            PushBackReallocate(d, _Size, t);
        }
    }

    /// <summary>
    /// Takes over the begin, end and storage-end pointers of _Right and zeroes them in _Right, so
    /// only d refers to the buffer afterwards. Any buffer d held before is overwritten without
    /// being freed, so d must be empty on entry.
    /// </summary>
    internal unsafe static std.StringVector* MoveVector(std.StringVector* d, std.StringVector* _Right)
    {
        *(int*)d = *(int*)_Right;
        *(int*)((nint)d + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)d + 8) = *(int*)((nint)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        *(int*)((nint)_Right + 8) = 0;
        return d;
    }

    /// <summary>
    /// Frees the node whose pointer sits at offset 0 as a 48-byte map node.
    /// </summary>
    internal unsafe static void FreeHeadNode(std.fi* d)
    {
        FreeMapNode((std.fh*)d, (std.ff*)*(int*)d);
    }

    /// <summary>
    /// Allocates _Count strings of 24 bytes each. Up to 170 strings (4080 bytes) use plain new; 171
    /// strings need 4104 bytes and use AllocateAligned.
    /// </summary>
    internal unsafe static std.CppNarrowString* AllocateNodes(std.cw* d, uint _Count)
    {
        uint _Bytes = _Count * 24u;
        if (178956970u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (std.CppNarrowString*)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (std.CppNarrowString*)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Stores only the node pointer; _Plist is not used.
    /// </summary>
    internal unsafe static std.fa* ConstructMapIterator(std.fa* ths, std.ff* _Pnode, std.fg* _Plist)
    {
        *(int*)ths = (int)_Pnode;
        return ths;
    }

    /// <summary>
    /// Allocates _Count map nodes of 48 bytes each. 89478485 is 4294967295 / 48 rounded down. Up to
    /// 85 nodes (4080 bytes) use plain new; 86 nodes need 4128 bytes and use AllocateAligned.
    /// </summary>
    internal unsafe static std.ff* AllocateMapNodes(std.fh* d, uint _Count)
    {
        uint _Bytes = _Count * 48u;
        if (89478485u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (std.ff*)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (std.ff*)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Returns the first node whose key is not less than _Keyval, or the head node when every key
    /// is less. The walk starts at the node the head holds at offset 4. A node with a smaller key
    /// sends the walk to offset 8; any other node is saved as the best so far and the walk goes to
    /// offset 0. The walk stops on a node whose byte at offset 13 is nonzero. Example: keys b, d
    /// and f with key c end on d.
    /// </summary>
    internal unsafe static std.ff* LowerBound(std.ez* d, Json.Value.CZString* _Keyval)
    {
        std.ff* t = (std.ff*)*(int*)d;
        std.ff* _Tmp83 = (std.ff*)*(int*)((nint)t + 4);
        while (*(sbyte*)((nint)_Tmp83 + 13) == 0)
        {
            if (CZStringLess((Json.Value.CZString*)((nint)_Tmp83 + 16), _Keyval))
            {
                _Tmp83 = (std.ff*)*(int*)((nint)_Tmp83 + 8);
            }
            else
            {
                t = _Tmp83;
                _Tmp83 = (std.ff*)*(int*)_Tmp83;
            }
        }
        return t;
    }

    /// <summary>
    /// Frees one 48-byte node; al is not used.
    /// </summary>
    internal unsafe static void FreeMapNode(std.fh* al, std.ff* _Ptr)
    {
        delete((void*)_Ptr, 48u);
    }

    /// <summary>
    /// Proposes a new capacity of one and a half times the current one, or _Newsize when that is
    /// larger. If adding half the capacity would pass 178956970 elements, _Newsize is returned
    /// unchanged. Example: capacity 10 with _Newsize 11 gives 10 + 5 = 15; capacity 0 gives 0, so
    /// _Newsize wins.
    /// </summary>
    internal unsafe static uint CalculateGrowth(std.StringVector* d, uint _Newsize)
    {
        uint _Size = (uint)((*(int*)((nint)d + 8) - *(int*)d) / 24);
        uint _Grow = _Size >> 1;
        if (_Size > 178956970u - _Grow)
        {
            return _Newsize;
        }
        uint _Target = _Grow + _Size;
        return _Target >= _Newsize ? _Target : _Newsize;
    }

    internal unsafe static void FreeNode(std.fi* d, std.ff* _Pnode)
    {
        FreeMapNode((std.fh*)d, _Pnode);
    }

    internal unsafe static void ReleaseContainer(std.ci* d)
    {
    }

    internal unsafe static void ReleaseWideBuffer(std.cm._Bxty* d)
    {
    }

    /// <summary>
    /// Stores only the element pointer; _Pvector is not used.
    /// </summary>
    internal unsafe static std.ft* ConstructVectorIterator(std.ft* ths, std.CppNarrowString* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)ths = (int)_Parg;
        return ths;
    }

    /// <summary>
    /// Returns the fixed limit 2147483646 for wide strings, one less than the narrow limit.
    /// </summary>
    internal unsafe static uint GetWideMaxSize(std.CppWideString* d)
    {
        return 2147483646u;
    }

    /// <summary>
    /// Allocates _Count chars of 2 bytes each. Up to 2047 chars (4094 bytes) use plain new; 2048
    /// chars reach 4096 bytes and use AllocateAligned.
    /// </summary>
    internal unsafe static char* AllocateChars(std.da* d, uint _Count)
    {
        uint _Bytes = _Count << 1;
        if (2147483647u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (char*)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (char*)AllocateAligned(_Bytes);
    }

    internal unsafe static uint AES_DecUpdate(AES_ALG_INFO* AlgInfo, byte* CipherTxt, uint CipherTxtLen, byte* PlainTxt, uint* PlainTxtLen)
    {
        // Dispatches on the mode word at offset 0 of AlgInfo: 1 goes to ECB, 2 to CBC, 3 to OFB
        // and 4 to CFB. Any other value returns 4097 and leaves both buffers untouched.
        switch (*(int*)AlgInfo)
        {
            case 1:
                return ECB_DecUpdate(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
            case 2:
                return CBC_DecUpdate(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
            case 3:
                return OFB_DecUpdate(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
            case 4:
                return CFB_DecUpdate(AlgInfo, CipherTxt, CipherTxtLen, PlainTxt, PlainTxtLen);
            default:
                return 4097u;
        }
    }

    internal unsafe static uint ECB_DecFinal(AES_ALG_INFO* AlgInfo, byte* PlainTxt, uint* PlainTxtLen)
    {
        // The buffered byte count is at offset 56 and the buffered bytes at offsets 40 to 55.
        // AES_Decrypt uses the key schedule starting at offset 60. With nothing buffered, the
        // length is 0 and the result is 0. A partial block returns 4101 with the length already
        // set to 16.
        uint buffer_size = (uint)*(int*)((nint)AlgInfo + 56);
        if (buffer_size == 0u)
        {
            *PlainTxtLen = 0u;
            return 0u;
        }
        *PlainTxtLen = 16u;
        if (buffer_size != 16u)
        {
            return 4101u;
        }
        *(int*)PlainTxt = *(int*)((nint)AlgInfo + 40);
        *(int*)((nint)PlainTxt + 4) = *(int*)((nint)AlgInfo + 44);
        *(int*)((nint)PlainTxt + 8) = *(int*)((nint)AlgInfo + 48);
        *(int*)((nint)PlainTxt + 12) = *(int*)((nint)AlgInfo + 52);
        // The buffered block is copied into PlainTxt and decrypted in place, so PlainTxt needs
        // room for a full 16 bytes even when padding is later removed.
        AES_Decrypt((void*)((nint)AlgInfo + 60), PlainTxt);
        uint PadLen;
        // The padding mode is at offset 4. Mode 1 keeps all 16 bytes. Mode 2 reads the last byte
        // as the pad length, which must be 1 to 16, and each of that many trailing bytes must
        // equal it, or 4099 is returned. Example: a block ending 05 05 05 05 05 yields 11 bytes.
        // Any other mode returns 4097.
        switch ((uint)*(int*)((nint)AlgInfo + 4))
        {
            case 1u:
                PadLen = 0u;
                break;
            case 2u:
                PadLen = *(byte*)((nint)PlainTxt + 15);
                if (PadLen == 0u || PadLen > 16u)
                {
                    return 4099u;
                }
                byte* LastBlock_Ptr = (byte*)((nint)PlainTxt + 15);
                for (uint i = 1u; i <= PadLen; i++)
                {
                    if (*LastBlock_Ptr != PadLen)
                    {
                        return 4099u;
                    }
                    LastBlock_Ptr--;
                }
                break;
            default:
                return 4097u;
        }
        *PlainTxtLen = 16u - PadLen;
        return 0u;
    }

    internal unsafe static uint CBC_DecFinal(AES_ALG_INFO* AlgInfo, byte* PlainTxt, uint* PlainTxtLen)
    {
        // Same flow as ECB_DecFinal, plus chaining. After AES_Decrypt, the output is XORed with
        // the chaining block at offsets 24 to 39, and that block is then replaced by the buffered
        // ciphertext at offsets 40 to 55. The ciphertext is still in the buffer at that point
        // because decryption works on the copy in PlainTxt.
        uint buffer_size = (uint)*(int*)((nint)AlgInfo + 56);
        if (buffer_size == 0u)
        {
            *PlainTxtLen = 0u;
            return 0u;
        }
        *PlainTxtLen = 16u;
        if (buffer_size != 16u)
        {
            return 4101u;
        }
        *(int*)PlainTxt = *(int*)((nint)AlgInfo + 40);
        *(int*)((nint)PlainTxt + 4) = *(int*)((nint)AlgInfo + 44);
        *(int*)((nint)PlainTxt + 8) = *(int*)((nint)AlgInfo + 48);
        *(int*)((nint)PlainTxt + 12) = *(int*)((nint)AlgInfo + 52);
        AES_Decrypt((void*)((nint)AlgInfo + 60), PlainTxt);
        *(int*)PlainTxt = *(int*)PlainTxt ^ *(int*)((nint)AlgInfo + 24);
        *(int*)((nint)PlainTxt + 4) = *(int*)((nint)PlainTxt + 4) ^ *(int*)((nint)AlgInfo + 28);
        *(int*)((nint)PlainTxt + 8) = *(int*)((nint)PlainTxt + 8) ^ *(int*)((nint)AlgInfo + 32);
        *(int*)((nint)PlainTxt + 12) = *(int*)((nint)PlainTxt + 12) ^ *(int*)((nint)AlgInfo + 36);
        *(int*)((nint)AlgInfo + 24) = *(int*)((nint)AlgInfo + 40);
        *(int*)((nint)AlgInfo + 28) = *(int*)((nint)AlgInfo + 44);
        *(int*)((nint)AlgInfo + 32) = *(int*)((nint)AlgInfo + 48);
        *(int*)((nint)AlgInfo + 36) = *(int*)((nint)AlgInfo + 52);
        // Padding is checked as in ECB_DecFinal, after the XOR, so the checked bytes are recovered
        // plaintext. On a padding error the chaining block has already been updated.
        uint PadLen;
        switch ((uint)*(int*)((nint)AlgInfo + 4))
        {
            case 1u:
                PadLen = 0u;
                break;
            case 2u:
                PadLen = *(byte*)((nint)PlainTxt + 15);
                if (PadLen == 0u || PadLen > 16u)
                {
                    return 4099u;
                }
                byte* LastBlock_Ptr = (byte*)((nint)PlainTxt + 15);
                for (uint i = 1u; i <= PadLen; i++)
                {
                    if (*LastBlock_Ptr != PadLen)
                    {
                        return 4099u;
                    }
                    LastBlock_Ptr--;
                }
                break;
            default:
                return 4097u;
        }
        *PlainTxtLen = 16u - PadLen;
        return 0u;
    }

    internal unsafe static uint OFB_DecFinal(AES_ALG_INFO* AlgInfo, byte* PlainTxt, uint* PlainTxtLen)
    {
        // OFB handles a partial final block with no padding check. The feedback block at offset 24
        // is encrypted in place to form the next keystream block. Each of the t buffered bytes,
        // which start 16 bytes later at offset 40, is XORed with it. Example: 5 buffered bytes
        // give 5 output bytes and a result of 0. t is used as stored, so it must not exceed 16.
        uint t = (uint)*(int*)((nint)AlgInfo + 56);
        *PlainTxtLen = t;
        byte* IV_Ptr = (byte*)((nint)AlgInfo + 24);
        AES_Encrypt((void*)((nint)AlgInfo + 60), IV_Ptr);
        byte* b = PlainTxt;
        for (uint u = t; u > 0u; u--)
        {
            *b = (byte)(*(IV_Ptr + 16) ^ *IV_Ptr);
            IV_Ptr++;
            b++;
        }
        *PlainTxtLen = t;
        return 0u;
    }

    internal unsafe static uint AES_DecFinal(AES_ALG_INFO* AlgInfo, byte* PlainTxt, uint* PlainTxtLen)
    {
        // Dispatches on the same mode word as AES_DecUpdate, to the matching final step.
        switch (*(int*)AlgInfo)
        {
            case 1:
                return ECB_DecFinal(AlgInfo, PlainTxt, PlainTxtLen);
            case 2:
                return CBC_DecFinal(AlgInfo, PlainTxt, PlainTxtLen);
            case 3:
                return OFB_DecFinal(AlgInfo, PlainTxt, PlainTxtLen);
            case 4:
                return CFB_DecFinal(AlgInfo, PlainTxt, PlainTxtLen);
            default:
                return 4097u;
        }
    }

    /// <summary>
    /// Copies words to bytes in memory order, four bytes per step; d is not used. The step count is
    /// (length - 1) / 4 + 1, so a length that is not a multiple of 4 is rounded up: length 5 writes
    /// 8 bytes. A length of 0 writes nothing.
    /// </summary>
    internal unsafe static void UnpackWordsToBytes(MD5* d, uint* input, byte* output, uint length)
    {
        if (0u < length)
        {
            byte* input_1 = (byte*)input;
            byte* output_2 = output;
            uint i32 = (length - 1u >> 2) + 1u;
            do
            {
                output_2[0] = input_1[0];
                output_2[1] = input_1[1];
                output_2[2] = input_1[2];
                output_2[3] = input_1[3];
                input_1 += 4;
                output_2 += 4;
                i32 = i32 - 1u;
            } while (i32 > 0u);
        }
    }

    /// <summary>
    /// Builds each 32-bit word from four bytes with the first byte lowest, so bytes 01 02 03 04
    /// become 0x04030201. The word count rounds up as in UnpackWordsToBytes, and 4 bytes are read
    /// for each group, including a partial one.
    /// </summary>
    internal unsafe static void PackBytesToWords(MD5* d, byte* input, uint* output, uint length)
    {
        if (0u < length)
        {
            byte* _Tmp148 = input;
            uint* pOutPos = output;
            uint i32 = (length - 1u >> 2) + 1u;
            do
            {
                *(int*)pOutPos = ((_Tmp148[3] << 8 | _Tmp148[2]) << 8 | _Tmp148[1]) << 8 | _Tmp148[0];
                pOutPos++;
                _Tmp148 += 4;
                i32 = i32 - 1u;
            } while (i32 > 0u);
        }
    }

    /// <summary>
    /// Wide strings switch to heap storage at a capacity of 8 or more. Below that, up to 7 chars
    /// plus a terminator sit inline in the 16 bytes at offset 0.
    /// </summary>
    internal unsafe static char* GetWideData(std.CppWideString* d)
    {
        char* _Tmp149 = (char*)d;
        if ((uint)*(int*)((nint)d + 20) >= 8u)
        {
            _Tmp149 = (char*)*(int*)d;
        }
        return _Tmp149;
    }

    /// <summary>
    /// Empty inline wide form: length 0, capacity 7, and a terminator in the first char.
    /// </summary>
    internal unsafe static void InitEmptyWideString(std.CppWideString* d)
    {
        *(int*)((nint)d + 16) = 0;
        *(int*)((nint)d + 20) = 7;
        *(short*)d = 0;
    }

    /// <summary>
    /// Builds event arguments from the native result and hands them to the updater singleton. msg
    /// is read as UTF-8 (code page 65001); when it is null, Msg keeps its default. d is not used
    /// here or in the other Report methods below.
    /// </summary>
    internal unsafe static void ReportCheckFinished(UpdaterCallback* d, int errorCode, sbyte* msg)
    {
        ObteRex.CheckFinishedEventArgs _Args = new ObteRex.CheckFinishedEventArgs();
        _Args.ErrorCode = errorCode;
        if (msg != null)
        {
            _Args.Msg = StringConverter.ToCSharpString(msg, 65001u);
        }
        ObteRex.UpdaterSingleton.Instance().OnUpdaterCheckFinished(_Args);
    }

    internal unsafe static void ReportDownloadBegin(UpdaterCallback* d)
    {
        ObteRex.UpdaterSingleton.Instance().OnUpdaterDownloadBegin();
    }

    /// <summary>
    /// The byte counts and the speed are copied unchanged, with no unit conversion.
    /// </summary>
    internal unsafe static void ReportDownloadProgress(UpdaterCallback* d, long downloadSize, long totalSize, double speed)
    {
        ObteRex.DownloadProgressEventArgs _Args = new ObteRex.DownloadProgressEventArgs();
        _Args.DownloadSize = downloadSize;
        _Args.TotalSize = totalSize;
        _Args.Speed = speed;
        ObteRex.UpdaterSingleton.Instance().OnUpdaterDownloadSize(_Args);
    }

    internal unsafe static void ReportDownloadFinished(UpdaterCallback* d, int errorCode)
    {
        ObteRex.DownloadFinishedEventArgs _Args = new ObteRex.DownloadFinishedEventArgs();
        _Args.ErrorCode = errorCode;
        ObteRex.UpdaterSingleton.Instance().OnUpdaterDownloadFinished(_Args);
    }

    internal unsafe static void ReportInstallWillRelaunch(UpdaterCallback* d)
    {
        ObteRex.UpdaterSingleton.Instance().OnUpdaterInstallWillRelanch();
    }

    internal unsafe static void ReportExitApp(UpdaterCallback* d)
    {
        ObteRex.UpdaterSingleton.Instance().OnUpdaterExitApp();
    }

    /// <summary>
    /// Calls curl_global_cleanup for the whole process, whatever d points to.
    /// </summary>
    internal unsafe static void GlobalCurlCleanup(CDownloader* d)
    {
        curl_global_cleanup();
    }

    /// <summary>
    /// Has the shape of a libcurl write callback: the data is written to the C file passed as
    /// stream, and fwrite's item count is returned. A null data or stream pointer returns 0, which
    /// libcurl treats as a failed write, ending the transfer.
    /// </summary>
    internal unsafe static uint WriteDownloadData(sbyte* str, uint size, uint nmemb, void* stream)
    {
        if (str != null && stream != null)
        {
            return fwrite(str, size, nmemb, (_iobuf*)stream);
        }
        return 0u;
    }

    /// <summary>
    /// Has the shape of a libcurl progress callback, where a nonzero return aborts the transfer.
    /// When DownloadCancelled is set it returns uint.MaxValue. An unknown total (dltotal of 0 or
    /// less) returns 0 without writing. Otherwise the bytes received so far go to *fileLen. The
    /// upload figures are ignored.
    /// </summary>
    internal unsafe static uint ReportDownloadSize(double* fileLen, double dltotal, double dlnow, double ultotal, double ulnow)
    {
        if (DownloadCancelled)
        {
            return uint.MaxValue;
        }
        if (dltotal <= 0d)
        {
            return 0u;
        }
        *fileLen = dlnow;
        return 0u;
    }

    /// <summary>
    /// Reads the response code from offset 7736 of the downloader object.
    /// </summary>
    internal unsafe static int GetResponseCode(CDownloader* d)
    {
        return *(int*)((nint)d + 7736);
    }

    /// <summary>
    /// Sets the static flag DownloadCancelled and ignores d, so it applies to any transfer whose progress callback
    /// reads DownloadCancelled. The abort happens on libcurl's next progress call, not at once.
    /// </summary>
    internal unsafe static int CancelDownload(CDownloader* d)
    {
        DownloadCancelled = true;
        return 1;
    }

    /// <summary>
    /// Searches for the zero-terminated _Ptr from index _Off. The result is the index of the first
    /// match, or uint.MaxValue when there is none.
    /// </summary>
    internal unsafe static uint FindWideString(std.CppWideString* d, char* _Ptr, uint _Off)
    {
        char* _Tmp163 = _Ptr;
        while (*_Tmp163 != 0)
        {
            _Tmp163++;
        }
        uint _Count = (uint)(_Tmp163 - _Ptr);
        char* _Tmp164 = (char*)d;
        if ((uint)*(int*)((nint)d + 20) >= 8u)
        {
            _Tmp164 = (char*)*(int*)d;
        }
        return FindSubstring(_Tmp164, (uint)*(int*)((nint)d + 16), _Off, _Ptr, _Count);
    }

    /// <summary>
    /// Returns the first index at or after _Start_at where the needle occurs, or uint.MaxValue. It
    /// fails at once when the needle is longer than the haystack or the start is past the last
    /// index where a match could begin. An empty needle returns _Start_at whenever that is within
    /// the haystack size. Each round finds the needle's first char and then compares the whole
    /// needle. Example: 'abcabd' with needle 'abd' from 0 tries index 0, fails, and matches at 3.
    /// </summary>
    internal unsafe static uint FindSubstring(char* _Haystack, uint _Hay_size, uint _Start_at, char* _Needle, uint _Needle_size)
    {
        if (_Needle_size <= _Hay_size)
        {
            uint _Limit = _Hay_size - _Needle_size;
            if (_Start_at <= _Limit)
            {
                if (_Needle_size == 0u)
                {
                    return _Start_at;
                }
                // _Tmp marks one past the last index where a match can begin, so no comparison
                // reads beyond the haystack.
                char* _Tmp = _Haystack + _Limit + 1;
                char* _Tmp2 = _Haystack + _Start_at;
                while (true)
                {
                    uint _Tmp176 = (uint)(_Tmp - _Tmp2);
                    char* _Tmp165 = _Tmp2;
                    if (_Tmp176 == 0u)
                    {
                        break;
                    }
                    while (*_Tmp165 != *_Needle)
                    {
                        _Tmp165++;
                        _Tmp176 = _Tmp176 - 1u;
                        if (_Tmp176 == 0u)
                        {
                            return uint.MaxValue;
                        }
                    }
                    if (CompareChars(_Tmp165, _Needle, _Needle_size) == 0)
                    {
                        return (uint)(_Tmp165 - _Haystack);
                    }
                    _Tmp2 = _Tmp165 + 1;
                }
            }
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// Compares _Count chars in order and returns -1 or 1 by the first differing unsigned 16-bit
    /// unit, or 0 when all match. A count of 0 returns 0.
    /// </summary>
    internal unsafe static int CompareChars(char* _First1, char* _First2, uint _Count)
    {
        char* _Tmp171 = _First1;
        char* _Tmp173 = _First2;
        for (; _Count > 0u; _Count--)
        {
            if (*_Tmp171 != *_Tmp173)
            {
                return *_Tmp171 < *_Tmp173 ? -1 : 1;
            }
            _Tmp171++;
            _Tmp173++;
        }
        return 0;
    }

    /// <summary>
    /// Returns GetUpdater's result cast to the manager interface pointer.
    /// </summary>
    internal unsafe static ObteRex.IUpdaterManager* GetUpdaterManager()
    {
        return (ObteRex.IUpdaterManager*)GetUpdater();
    }

    /// <summary>
    /// Same two-step teardown as ReleaseErrors, for the subobject at offset 112.
    /// </summary>
    internal unsafe static void ReleaseLocaleFacets(std.gr* d)
    {
        std.gr* thiss = (std.gr*)((nint)d + 112);
        DestroyStreamIos(thiss);
        DestroyStringHandle((std.StringHandle*)thiss);
    }

    /// <summary>
    /// Any nonzero first byte counts as true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsTrue(ReaderTSConfig* d)
    {
        return *(byte*)d != 0;
    }

    /// <summary>
    /// Looks for _Ch from index _Off, with FindWideChar limited to the string's stored length.
    /// </summary>
    internal unsafe static uint SearchWideString(std.CppWideString* d, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char _Ch, uint _Off)
    {
        char* _Tmp238 = (char*)d;
        if ((uint)*(int*)((nint)d + 20) >= 8u)
        {
            _Tmp238 = (char*)*(int*)d;
        }
        return FindWideChar(_Tmp238, (uint)*(int*)((nint)d + 16), _Off, _Ch);
    }

    /// <summary>
    /// Looks up the codecvt facet of _Loc. When that facet reports it never converts, offset 56 is
    /// set to 0 and the buffer pointers are left alone. Otherwise the facet is kept at offset 56
    /// and InitBufferPointers sets up the buffer. PutbackChar later tests offset 56 to choose
    /// between ungetc and the one-byte slot.
    /// </summary>
    internal unsafe static void InitStreamBuf(std.gs* d, std.locale* _Loc)
    {
        std.codecvt* _Cvt = UseCodecvtFacet(_Loc);
        if (AlwaysNoConversion((std.codecvt_base*)_Cvt))
        {
            *(int*)((nint)d + 56) = 0;
        }
        else
        {
            *(int*)((nint)d + 56) = (int)_Cvt;
            InitBufferPointers((std.FileHandle*)d);
        }
    }

    /// <summary>
    /// In the MSVC C runtime setvbuf mode 4 is _IONBF and 0 is _IOFBF, so a null buffer with count
    /// 0 means unbuffered. The pointers are reset through InitFileBuffer only on success. With no open file,
    /// or if setvbuf fails, the result is null.
    /// </summary>
    internal unsafe static std.FileHandle* SetStreamBuffer(std.gs* d, sbyte* _Buffer, long _Count)
    {
        uint _File_handle = (uint)*(int*)((nint)d + 76);
        if (_File_handle != 0u)
        {
            int _Mode = _Buffer == null && _Count == 0L ? 4 : 0;
            if (setvbuf((_iobuf*)_File_handle, _Buffer, _Mode, (uint)_Count) == 0)
            {
                InitFileBuffer(d, (_iobuf*)*(int*)((nint)d + 76), std.gs._Initfl._Openfl);
                return (std.FileHandle*)d;
            }
        }
        return null;
    }

    /// <summary>
    /// Tries three ways to put _Meta back, returning _Meta (or 0 for -1) on success and -1
    /// otherwise. First, the get position steps back if the previous byte equals _Meta or _Meta is
    /// -1. Next, with an open file and no converter at offset 56, ungetc pushes the byte into the C
    /// file. Last, the byte goes into the one-byte slot at offset 60 and the get area is pointed at
    /// it, unless the get position is already there.
    /// </summary>
    internal unsafe static int PutbackChar(std.gs* d, int _Meta)
    {
        if (GetGetNext((std.FileHandle*)d) != null && GetGetBase((std.FileHandle*)d) < GetGetNext((std.FileHandle*)d))
        {
            if (-1 == _Meta || (byte)*(GetGetNext((std.FileHandle*)d) - 1) == _Meta)
            {
                DecrementGetNext((std.FileHandle*)d);
                return _Meta != -1 ? _Meta : 0;
            }
        }
        uint _File_handle = (uint)*(int*)((nint)d + 76);
        if (_File_handle != 0u && -1 != _Meta)
        {
            if (*(int*)((nint)d + 56) == 0 && ungetc((byte)_Meta, (_iobuf*)_File_handle) != -1)
            {
                return _Meta;
            }
            sbyte* c = (sbyte*)((nint)d + 60);
            if (GetGetNext((std.FileHandle*)d) != c)
            {
                *c = (sbyte)_Meta;
                ResetGetArea(d);
                return _Meta;
            }
        }
        return -1;
    }

    /// <summary>
    /// Unlocks the C file at offset 76 when one is open. It pairs with LockStream on the same
    /// object.
    /// </summary>
    internal unsafe static void UnlockStream(std.gs* d)
    {
        uint _File_handle = (uint)*(int*)((nint)d + 76);
        if (_File_handle != 0u)
        {
            _unlock_file((_iobuf*)_File_handle);
        }
    }

    internal unsafe static void LockStream(std.gs* d)
    {
        uint _File_handle = (uint)*(int*)((nint)d + 76);
        if (_File_handle != 0u)
        {
            _lock_file((_iobuf*)_File_handle);
        }
    }

    /// <summary>
    /// Switches the get area to the one-byte slot [offset 60, offset 61). The current get base and
    /// end are first saved at offsets 80 and 84, but only when the area is not already the slot, so
    /// repeated calls keep the original buffer. SyncPutArea restores that saved area.
    /// </summary>
    internal unsafe static void ResetGetArea(std.gs* d)
    {
        sbyte* c = (sbyte*)((nint)d + 60);
        if (GetGetBase((std.FileHandle*)d) != c)
        {
            *(int*)((nint)d + 80) = (int)GetGetBase((std.FileHandle*)d);
            *(int*)((nint)d + 84) = (int)GetGetEnd((std.FileHandle*)d);
        }
        SetGetArea((std.FileHandle*)d, c, c, (sbyte*)((nint)d + 61));
    }

    /// <summary>
    /// If the get area is the one-byte slot, the saved base and end from offsets 80 and 84 are put
    /// back, with the get position at the saved base. Otherwise nothing changes.
    /// </summary>
    internal unsafe static void SyncPutArea(std.gs* d)
    {
        if ((nint)GetGetBase((std.FileHandle*)d) == (nint)d + 60)
        {
            int p_5 = *(int*)((nint)d + 80);
            SetGetArea((std.FileHandle*)d, (sbyte*)p_5, (sbyte*)p_5, (sbyte*)*(int*)((nint)d + 84));
        }
    }

    internal unsafe static std.CppWideString* AssignWideString(std.CppWideString* d, std.CppWideString* _Right)
    {
        char* _Tmp244 = (char*)_Right;
        if ((uint)*(int*)((nint)_Right + 20) >= 8u)
        {
            _Tmp244 = (char*)*(int*)_Right;
        }
        return AssignWideChars(d, _Tmp244, (uint)*(int*)((nint)_Right + 16));
    }

    /// <summary>
    /// Reads the current char without consuming it and caches it at offset 5, setting offset 4 to 1
    /// to mark the cache as filled. If there is no buffer, or PeekChar returns -1, the buffer
    /// pointer is cleared, which turns this into an end iterator, and the previously cached byte is
    /// returned.
    /// </summary>
    internal unsafe static sbyte PeekIterator(std.istreambuf_iterator* d)
    {
        bool got = false;
        uint buffer = (uint)*(int*)d;
        if (buffer != 0u)
        {
            int _Cvtst = PeekChar((std.FileHandle*)buffer);
            if (-1 != _Cvtst)
            {
                *(sbyte*)((nint)d + 5) = (sbyte)_Cvtst;
                got = true;
            }
        }
        if (!got)
        {
            *(int*)d = 0;
        }
        *(sbyte*)((nint)d + 4) = 1;
        return *(sbyte*)((nint)d + 5);
    }

    /// <summary>
    /// Consumes one char. On success, offset 4 is cleared so the next peek reads again. If the
    /// buffer is missing or TakeChar returns -1, the iterator becomes an end iterator with its
    /// cache flag set.
    /// </summary>
    internal unsafe static void IncrementIterator(std.istreambuf_iterator* d)
    {
        uint _Obj = (uint)*(int*)d;
        if (_Obj != 0u && -1 != TakeChar((std.FileHandle*)_Obj))
        {
            *(sbyte*)((nint)d + 4) = 0;
        }
        else
        {
            *(int*)d = 0;
            *(sbyte*)((nint)d + 4) = 1;
        }
    }

    /// <summary>
    /// Two iterators are equal when both are end iterators or neither is; positions are never
    /// compared. Each side is peeked first if its cache flag is 0, since only a peek finds out
    /// whether its stream has ended.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool AreEqual(std.istreambuf_iterator* l, std.istreambuf_iterator* _Right)
    {
        if (*(byte*)((nint)l + 4) == 0)
        {
            PeekIterator(l);
        }
        if (*(byte*)((nint)_Right + 4) == 0)
        {
            PeekIterator(_Right);
        }
        return (*(int*)l == 0) == (*(int*)_Right == 0);
    }

    /// <summary>
    /// Stores the callback pointer at offset 4 of the updater.
    /// </summary>
    internal unsafe static void SetCallback(Updater* d, ObteRex.IUpdaterCallback* callback)
    {
        *(int*)((nint)d + 4) = (int)callback;
    }

    /// <summary>
    /// Frees the info buffer with DeleteArray and skips a null pointer.
    /// </summary>
    internal unsafe static void FreeUpdaterInfo(Updater* d, sbyte* info)
    {
        if (info != null)
        {
            DeleteArray(info);
        }
    }

    /// <summary>
    /// Thread entry for the download. lpParam is the Updater, a null argument returns without doing
    /// any work, and the result is 0 on both paths.
    /// </summary>
    internal unsafe static uint RunDownloadThread(void* lpParam)
    {
        if (lpParam == null)
        {
            return 0u;
        }
        DownloadPackage((Updater*)lpParam);
        return 0u;
    }

    /// <summary>
    /// The status code at offset 8 goes back to -1 only after InstallPackage returns, so ProcessUpdaterStatus
    /// ignores it from then on.
    /// </summary>
    internal unsafe static uint RunInstallThread(void* lpParam)
    {
        if (lpParam == null)
        {
            return 0u;
        }
        InstallPackage((Updater*)lpParam);
        *(int*)((nint)lpParam + 8) = -1;
        return 0u;
    }

    /// <summary>
    /// Acts on the status code at offset 8. -1 means nothing to do, 0 sets the byte at offset 36 to
    /// 1, and 1 cancels the downloader whose pointer sits at offset 40. Other codes are ignored.
    /// The code is not reset here; RunInstallThread sets it to -1.
    /// </summary>
    internal unsafe static void ProcessUpdaterStatus(Updater* d)
    {
        int _Code = *(int*)((nint)d + 8);
        if (-1 != _Code)
        {
            if (0 == _Code)
            {
                *(sbyte*)((nint)d + 36) = 1;
            }
            else if (1 == _Code)
            {
                CancelDownload((CDownloader*)*(int*)((nint)d + 40));
            }
        }
    }

    /// <summary>
    /// Returns 0 without reading d.
    /// </summary>
    internal unsafe static int GetExitCode(Updater* d)
    {
        return 0;
    }

    /// <summary>
    /// Performs the same search as FindWideString.
    /// </summary>
    internal unsafe static uint SearchWideString(std.CppWideString* d, char* _Ptr, uint _Off)
    {
        char* t = _Ptr;
        while (*t != 0)
        {
            t++;
        }
        uint _Count = (uint)(t - _Ptr);
        char* data = (char*)d;
        if ((uint)*(int*)((nint)d + 20) >= 8u)
        {
            data = (char*)*(int*)d;
        }
        return FindSubstring(data, (uint)*(int*)((nint)d + 16), _Off, _Ptr, _Count);
    }

    /// <summary>
    /// Frees the head node at offset 0 as a 64-byte tree node.
    /// </summary>
    internal unsafe static void FreeTreeHead(std.hl* d)
    {
        FreeTreeNodes((std.ho*)d, (std.hp*)*(int*)d);
    }

    /// <summary>
    /// The size at offset 4 starts at 0, and the head node made by AllocateHeadNode is stored at offset 0.
    /// </summary>
    internal unsafe static std.hl* ConstructTree(std.hl* d, std.cq* _Parg)
    {
        *(int*)d = 0;
        *(int*)((nint)d + 4) = 0;
        *(int*)d = (int)AllocateHeadNode(d);
        return d;
    }

    /// <summary>
    /// Stores only the node pointer; _Plist is not used.
    /// </summary>
    internal unsafe static std.hq* ConstructTreeIterator(std.hq* d, std.hp* _Pnode, std.hm* _Plist)
    {
        *(int*)d = (int)_Pnode;
        return d;
    }

    /// <summary>
    /// Allocates _Count tree nodes of 64 bytes each. 67108863 is the largest count whose size fits
    /// in 32 bits. Up to 63 nodes (4032 bytes) use plain new; 64 nodes reach 4096 bytes and use
    /// AllocateAligned.
    /// </summary>
    internal unsafe static std.hp* AllocateTreeNodes(std.ho* d, uint _Count)
    {
        uint _Bytes = _Count * 64u;
        if (67108863u < _Count)
        {
            _Bytes = uint.MaxValue;
        }
        else if (_Bytes < 4096u)
        {
            return (std.hp*)(_Bytes != 0u ? @new(_Bytes) : null);
        }
        return (std.hp*)AllocateAligned(_Bytes);
    }

    /// <summary>
    /// Frees one 64-byte node; _Al is not used.
    /// </summary>
    internal unsafe static void FreeTreeNodes(std.ho* _Al, std.hp* _Ptr)
    {
        delete((void*)_Ptr, 64u);
    }

    /// <summary>
    /// Writes the decimal digits of _UVal backward, ending just before _RNext, and returns the
    /// address of the first digit. No terminator or sign is written, and the caller must leave room
    /// for up to 10 digits. Example: 407 puts '7', '0' and '4' at _RNext - 1, - 2 and - 3 and
    /// returns _RNext - 3. The value 0 writes a single '0'.
    /// </summary>
    internal unsafe static sbyte* WriteDecimal(sbyte* _RNext, uint _UVal)
    {
        uint value = _UVal;
        do
        {
            _RNext--;
            uint quotient = value / 10u;
            *_RNext = (sbyte)((int)value - (int)quotient * 10 + 48);
            value = quotient;
        } while (value != 0u);
        return _RNext;
    }

    /// <summary>
    /// Wide-char form of WriteDecimal, with the same backward digit order and the same room needed.
    /// </summary>
    internal unsafe static char* WriteDecimalWide(char* _RNext, uint _UVal)
    {
        uint value = _UVal;
        do
        {
            _RNext--;
            uint quotient = value / 10u;
            *_RNext = (char)((int)value - (int)quotient * 10 + 48);
            value = quotient;
        } while (value != 0u);
        return _RNext;
    }

    /// <summary>
    /// Two strings are equal when their stored lengths match and every byte matches. Unlike
    /// CompareStrings, no ordering is produced. Lengths are checked first, so strings of different
    /// lengths never reach the byte loop.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool StringsEqual(std.CppNarrowString* d, std.CppNarrowString* _Right)
    {
        sbyte* right = (sbyte*)_Right;
        if ((uint)*(int*)((nint)_Right + 20) >= 16u)
        {
            right = (sbyte*)*(int*)_Right;
        }
        sbyte* left = (sbyte*)d;
        if ((uint)*(int*)((nint)d + 20) >= 16u)
        {
            left = (sbyte*)*(int*)d;
        }
        uint length = (uint)*(int*)((nint)d + 16);
        if ((int)length != *(int*)((nint)_Right + 16))
        {
            return false;
        }
        for (uint i = 0u; i < length; i++)
        {
            if (*(byte*)(left + i) != *(byte*)(right + i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks the tree the same way as LowerBound, ordered by CompareStrings on the string key at
    /// offset 16 of each node.
    /// </summary>
    internal unsafe static std.hp* LowerBoundString(std.hi* d, std.CppNarrowString* _Keyval)
    {
        std.hp* result = (std.hp*)*(int*)d;
        std.hp* node = (std.hp*)*(int*)((nint)result + 4);
        while (*(sbyte*)((nint)node + 13) == 0)
        {
            if (CompareStrings((std.CppNarrowString*)((nint)node + 16), _Keyval) < 0)
            {
                node = (std.hp*)*(int*)((nint)node + 8);
            }
            else
            {
                result = node;
                node = (std.hp*)*(int*)node;
            }
        }
        return result;
    }

    internal unsafe static void FreeTreeNode(std.hl* d, std.hp* _Pnode)
    {
        FreeTreeNodes((std.ho*)d, _Pnode);
    }

    /// <summary>
    /// True when the stored length equals the scanned length of _Ptr and all chars match. An empty
    /// string equals an empty _Ptr.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool WideStringEquals(std.CppWideString* d, char* _Ptr)
    {
        char* t = _Ptr;
        while (*t != 0)
        {
            t++;
        }
        int length = (int)(t - _Ptr);
        char* data = (char*)d;
        if ((uint)*(int*)((nint)d + 20) >= 8u)
        {
            data = (char*)*(int*)d;
        }
        uint size = (uint)*(int*)((nint)d + 16);
        return (int)size == length && CompareChars(data, _Ptr, size) == 0;
    }

    /// <summary>
    /// Always throws. The message reports a second failure during handling, and both exceptions are
    /// carried with it.
    /// </summary>
    internal static void ThrowNestedModuleLoadError(System.Exception innerException, System.Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadError(string errorMessage, System.Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUninitializeHandler(System.EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Reads a native GUID field by field: one 32-bit value, two 16-bit values and eight single
    /// bytes, in the order the System.Guid constructor takes them.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static System.Guid ToGuid(_GUID* guid)
    {
        System.Guid result = new System.Guid((uint)*(int*)guid, *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
        return result;
    }

    /// <summary>
    /// True only when the stored DllMain reason is greater than 1, so the values 0 and 1 give
    /// false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    /// <summary>
    /// cookie is not read. The call keeps a boxed int.MaxValue alive and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static int KeepAliveCookie(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when per-process setup exists but has not run. It is also true when native setup
    /// exists, has not run, and the native startup state is still uninitialized.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        return HasPerProcess() && !PerProcessInitialized || HasNative() && !NativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
    }

    /// <summary>
    /// Returns AppDomainInitialized as it currently stands.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return AppDomainInitialized;
    }

    /// <summary>
    /// Each Reset method from here returns a single static to its starting value: 0, false or
    /// NotStarted.
    /// </summary>
    internal static void ResetPendingCount()
    {
        PendingCount = 0;
    }

    internal static void ResetExitGuard()
    {
        ExitGuard = 0;
    }

    internal static void ResetCancelled()
    {
        IsCancelled = false;
    }

    internal static void ResetDownloadProgress()
    {
        DownloadProgress = b.Progress.NotStarted;
    }

    internal static void ResetPendingProgress()
    {
        PendingProgress = b.Progress.NotStarted;
    }

    internal static void ResetMainProgress()
    {
        MainProgress = b.Progress.NotStarted;
    }

    internal static void ResetCurrentProgress()
    {
        CurrentProgress = b.Progress.NotStarted;
    }

    /// <summary>
    /// The handle's message is set before InitializeDefaultDomain runs, so if that call throws,
    /// InitializeLanguageSupport reports the text for this step.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static void OnDefaultAppDomainInitFailed(b.LanguageSupport* d)
    {
        SetHandleTarget((GcRoot*)d, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    /// <summary>
    /// Same pattern: the handle's message names the unload registration step, and OnProcessExit is
    /// then registered with the module uninitializer.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void OnUnloadRegistrationFailed(b.LanguageSupport* d)
    {
        SetHandleTarget((GcRoot*)d, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializeHandler(new System.EventHandler(OnProcessExit));
    }

    [System.Security.SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callbacks first. The C runtime is shut down through _cexit only if NativeInitializedByStart is set.
    /// The startup state then returns to uninitialized, so a later load sees the module as not
    /// started.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static int ShutdownRuntime(void* cookie)
    {
        _exit_callback();
        PerProcessInitialized = false;
        if (NativeInitializedByStart)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            NativeInitializedByStart = false;
        }
        NativeInitialized = false;
        return 0;
    }

    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnProcessExit(object A_0, System.EventArgs A_1)
    {
        // Proceeds only while PendingCount is nonzero, and Interlocked.Exchange lets through just
        // the first caller that finds ExitGuard at 0.
        if (PendingCount != 0 && System.Threading.Interlocked.Exchange(ref ExitGuard, 1) == 0)
        {
            // The decrement is captured before the callbacks run. Only the caller that takes AppDomainCount to
            // 0 goes on to UninitializeDefaultDomain.
            bool last = System.Threading.Interlocked.Decrement(ref AppDomainCount) == 0;
            RunAppExitCallback();
            if (last)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    /// <summary>
    /// Undoes the AppDomainCount increment after a failed load. If cleanup itself throws, both exceptions are
    /// wrapped together so the original cause is not lost.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void ReleaseAfterFailure(b.LanguageSupport* d, System.Exception innerException)
    {
        try
        {
            bool last = System.Threading.Interlocked.Decrement(ref AppDomainCount) == 0;
            RunAppExitCallback();
            if (last)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (System.Exception nested)
        {
            ThrowNestedModuleLoadError(innerException, nested);
        }
        catch
        {
            ThrowNestedModuleLoadError(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the GC handle stored at d and returns d. The handle starts with no target.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static b.LanguageSupport* AllocateGcHandle(b.LanguageSupport* d)
    {
        AllocateHandle((GcRoot*)d);
        return d;
    }

    /// <summary>
    /// Frees that handle and zeroes the stored slot.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static void FreeGcHandle(b.LanguageSupport* d)
    {
        FreeHandle((GcRoot*)d);
    }

    /// <summary>
    /// Runs module setup while the GC handle holds the failure message. The message is set first,
    /// AppDomainCount is raised, and then RunLanguageSupportSteps runs. On any failure, the raise
    /// is undone through ReleaseAfterFailure if it happened. A module-load exception is then thrown
    /// with whatever message the handle holds at that moment, so any step that changed the message
    /// determines the reported text.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void InitializeLanguageSupport(b.LanguageSupport* d)
    {
        bool incremented = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleTarget((GcRoot*)d, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the incremented flag sit in the finally block of a constrained
            // region, so a thread abort cannot fall between them and leave the count raised with
            // the flag unset.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref AppDomainCount);
                incremented = true;
            }
            RunLanguageSupportSteps(d);
        }
        catch (System.Exception e)
        {
            if (incremented)
            {
                ReleaseAfterFailure(d, e);
            }
            ThrowModuleLoadError(GetHandleTarget((GcRoot*)d), e);
        }
        catch
        {
            if (incremented)
            {
                ReleaseAfterFailure(d, null);
            }
            ThrowModuleLoadError(GetHandleTarget((GcRoot*)d), null);
        }
    }

    /// <summary>
    /// The int at d is the GCHandle's IntPtr value, and the handle's target is read back as a
    /// string.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static string GetHandleTarget(GcRoot* d)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)d);
        return (string)handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static GcRoot* SetHandleTarget(GcRoot* d, string t)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)d);
        handle.Target = t;
        return d;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeHandle(GcRoot* d)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)d);
        handle.Free();
        *(int*)d = 0;
    }

    /// <summary>
    /// GCHandle.Alloc(null) creates a normal handle with no target yet. Its IntPtr is stored in the
    /// 32-bit slot at d.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static GcRoot* AllocateHandle(GcRoot* d)
    {
        System.IntPtr t = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)d = (int)t.ToPointer();
        return d;
    }

    /// <summary>
    /// Returns the handle in StateHandle as a boxed GCHandle, or null when none is set.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static System.ValueType GetStateObject()
    {
        if (StateHandle != null)
        {
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(StateHandle));
        }
        return null;
    }

    /// <summary>
    /// StateHandle is cleared before AllocateStateHandle runs, so any handle stored earlier is
    /// dropped here rather than freed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void SetStateObject(object value)
    {
        StateHandle = null;
        AllocateStateHandle(value);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasStateObject()
    {
        return GetStateLock() != null;
    }

    /// <summary>
    /// On the first entry, when no lock object exists, one is created and the depth is set to 0
    /// before this entry is counted. A depth of 1 therefore means one active startup.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void IncrementStartupDepth()
    {
        if (!HasStateObject())
        {
            SetStateObject(new object());
            StartupDepth = 0;
        }
        StartupDepth = StartupDepth + 1;
    }

    /// <summary>
    /// When the depth returns to 0, FreeStateHandle is called.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void DecrementStartupDepth()
    {
        StartupDepth = StartupDepth - 1;
        if (StartupDepth == 0)
        {
            FreeStateHandle();
        }
    }

    /// <summary>
    /// The object from GetStateLock serves as the monitor. Each EnterStateLock must be matched by
    /// an ExitStateLock on the same thread.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void EnterStateLock()
    {
        System.Threading.Monitor.Enter(GetStateLock());
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitStateLock()
    {
        System.Threading.Monitor.Exit(GetStateLock());
    }

    /// <summary>
    /// Enters the lock only when a lock object exists, and reports whether it did. TryExitStateLock
    /// is the matching exit.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterStateLock()
    {
        bool entered = false;
        if (HasStateObject())
        {
            EnterStateLock();
            entered = true;
        }
        return entered;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitStateLock()
    {
        bool exited = false;
        if (HasStateObject())
        {
            ExitStateLock();
            exited = true;
        }
        return exited;
    }

    /// <summary>
    /// Raises the depth, which creates the lock object on first use, and then reports whether a
    /// lock object exists.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnterStartup()
    {
        IncrementStartupDepth();
        return HasStateObject();
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void LeaveStartup()
    {
        DecrementStartupDepth();
    }

    /// <summary>
    /// Appends func to a growable list of exit callbacks. It returns 0 on success and -1 when func
    /// is null, no state lock exists, or memory runs out.
    /// The list and its entries are typed void* because Mono can't compile a pointer to a function
    /// pointer.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void*** __ponexitend_e, void*** __ponexitbegin_e)
    {
        delegate*<void> registered = null;
        if (func == null)
        {
            return -1;
        }
        if (TryEnterStateLock())
        {
            try
            {
                try
                {
                    // The stored list pointers are encoded, so they are decoded here. They are
                    // encoded again only after the new entry is written.
                    void** begin = (void**)DecodePointer((void*)*__ponexitbegin_e);
                    void** end = (void**)DecodePointer((void*)*__ponexitend_e);
                    int used = (int)((nint)end - (nint)begin);
                    // The list is full when the used entry count (bytes / 4) exceeds size - 1.
                    // Example: size 32 with 32 entries used gives 31 < 32, so the list grows.
                    if (*__pexit_list_size - 1u < (uint)used >> 2)
                    {
                        try
                        {
                            // Growth adds the smaller of the current byte size and 2048 bytes,
                            // which is at most 512 entries. Example: 32 entries (128 bytes) grow
                            // to 256 bytes and a size of 64; 600 entries (2400 bytes) grow by 2048
                            // bytes to 1112 entries.
                            uint currentBytes = *__pexit_list_size * 4u;
                            uint growBytes = currentBytes < 2048u ? currentBytes : 2048u;
                            System.IntPtr grown = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)begin), new System.IntPtr((int)(currentBytes + growBytes)));
                            // end is rebuilt from the new base plus the bytes already used,
                            // because ReAllocHGlobal may move the block.
                            end = (void**)((nint)grown.ToPointer() + used);
                            begin = (void**)grown.ToPointer();
                            uint size = *__pexit_list_size;
                            uint growEntries = 512u < size ? 512u : size;
                            *__pexit_list_size = size + growEntries;
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // If the first growth throws OutOfMemoryException, a smaller one of four
                            // entries is tried. If that throws too, the outer catch leaves
                            // the list unchanged and the method returns -1.
                            System.IntPtr grown = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)begin), new System.IntPtr((int)(*__pexit_list_size * 4u + 16u)));
                            end = (void**)((nint)grown.ToPointer() - (nint)begin + (nint)end);
                            begin = (void**)grown.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4u;
                        }
                    }
                    *end = func;
                    end++;
                    // registered is set only after the entry is stored, so the test after the
                    // finally shows whether the add succeeded.
                    registered = func;
                    *__ponexitbegin_e = (void**)EncodePointer((void*)begin);
                    *__ponexitend_e = (void**)EncodePointer((void*)end);
                }
                catch (System.OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock is released on every path, including after an OutOfMemoryException
                // caught above.
                TryExitStateLock();
            }
            if (registered != null)
            {
                return 0;
            }
        }
        return -1;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        // Starts an empty list of 32 entries in a 128-byte block, with begin and end encoded to
        // the same address. It returns 1 only when EnterStartup reports a lock object, and 0
        // otherwise.
        int result = 0;
        if (EnterStartup())
        {
            System.IntPtr d = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(d.ToPointer());
            __onexitend_m = __onexitbegin_m;
            AtExitCapacity = 32u;
            result = 1;
        }
        return result;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Does the same setup for the app-domain list, but returns 1 whether or not EnterStartup
        // succeeds.
        if (EnterStartup())
        {
            System.IntPtr d = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(d.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Registers FreeFacetNodes as an exit callback through _atexit_m.
    /// </summary>
    internal unsafe static void RegisterAtExit()
    {
        _atexit_m((delegate*<void>)(&FreeFacetNodes));
    }

    /// <summary>
    /// Pushes a facet onto the head of the list in FacetListHead: next pointer at offset 0, facet at 4. If the
    /// try does not complete, finally deletes the node so it is not leaked.
    /// </summary>
    internal unsafe static void AddFacetNode(std._Facet_base* _This)
    {
        // Both node fields are filled before FacetListHead changes, so the head is updated only
        // after the node is complete.
        std._Fac_node* node = (std._Fac_node*)@new(8u);
        bool constructed = false;
        std._Fac_node* result;
        try
        {
            if (node != null)
            {
                *(int*)node = (int)FacetListHead;
                *(int*)((nint)node + 4) = (int)_This;
                result = node;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)node, 8u);
            }
        }
        FacetListHead = result;
    }

    /// <summary>
    /// Gets the module handle through the b.ThisModule type, so it refers to the module that holds
    /// this code.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The incoming value is used as a metadata token. It is resolved to a method handle in this
    /// module and then turned into a native function pointer.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        System.ModuleHandle module = GetThisModuleHandle();
        System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)methodToken);
        System.IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}

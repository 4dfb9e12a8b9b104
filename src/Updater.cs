using System.Runtime.InteropServices;

namespace ObteRex
{
    /// <summary>
    /// The native updater seen through its interface; the same object as the Updater.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct IUpdaterManager { }

    /// <summary>
    /// What the updater reports to; UpdaterCallback implements it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct IUpdaterCallback { }
}

/// <summary>
/// +4 registered IUpdaterCallback, +8 status (-1 none, 0 stop, 1 cancel), +12 package URL
/// (std::string, UTF-8), +36 stop flag, +40 CDownloader.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct Updater { }

/// <summary>
/// The Report* functions deliver to UpdaterSingleton.Instance(), so it holds no state of its own.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct UpdaterCallback { }

/// <summary>
/// +0 bytes received so far (double), +7736 last response code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 7740)]
internal struct CDownloader { }

internal partial class Module1
{
    /// <summary>
    /// The cancel flag that the download's progress callback reads.
    /// </summary>
    internal static bool DownloadCancelled;

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static CURLcode curl_easy_setopt(void* p0, CURLoption p1, void* p2);

    [System.Runtime.InteropServices.DllImport("libcurl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal unsafe extern static CURLcode curl_easy_getinfo(void* p0, CURLINFO p1, void* p2);

    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private unsafe delegate uint WriteFunction(sbyte* str, uint size, uint nmemb, void* stream);

    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private unsafe delegate uint ProgressFunction(double* fileLen, double dltotal, double dlnow, double ultotal, double ulnow);

    private static readonly System.Lazy<int> ProcessUpdater = new System.Lazy<int>(NewUpdater);

    /// <summary>
    /// The process's one native Updater, created on first call.
    /// </summary>
    internal unsafe static Updater* GetUpdater()
    {
        return (Updater*)ProcessUpdater.Value;
    }

    /// <summary>
    /// No status, no stop, an empty package URL, and its CDownloader, whose creation initialises
    /// libcurl (CURL_GLOBAL_ALL) as GlobalCurlCleanup ends it.
    /// </summary>
    private unsafe static int NewUpdater()
    {
        Updater* d = (Updater*)calloc(1u, (uint)sizeof(Updater));
        *(int*)((nint)d + 8) = -1;
        InitEmptyString((std.CppNarrowString*)((nint)d + 12));
        CDownloader* downloader = (CDownloader*)calloc(1u, (uint)sizeof(CDownloader));
        curl_global_init(3);
        *(int*)((nint)d + 40) = (int)downloader;
        return (int)d;
    }

    /// <summary>
    /// The downloaded package: the package URL's last path segment in the system temp folder.
    /// </summary>
    private unsafe static string GetPackagePath(Updater* d)
    {
        string url = StringConverter.ToCSharpString((std.CppNarrowString*)((nint)d + 12), 65001u);
        return System.IO.Path.Combine(System.IO.Path.GetTempPath(), url.Substring(url.LastIndexOf('/') + 1));
    }

    /// <summary>
    /// The download thread's work: downloads the package named by the package URL into the temp
    /// folder with libcurl and reports begin, progress and finished (the CURLcode, 0 on success).
    /// </summary>
    internal unsafe static void DownloadPackage(Updater* d)
    {
        UpdaterCallback* callback = (UpdaterCallback*)*(int*)((nint)d + 4);
        ReportDownloadBegin(callback);
        DownloadCancelled = false;
        CDownloader* downloader = (CDownloader*)*(int*)((nint)d + 40);
        *(double*)downloader = 0d;
        WriteFunction write = WriteDownloadData;
        void* curl = null;
        long reported = 0L;
        // Hands each new byte count on to the subscribers while the transfer runs; libcurl's calls
        // with nothing new report nothing.
        ProgressFunction progress = (fileLen, dltotal, dlnow, ultotal, ulnow) =>
        {
            uint result = ReportDownloadSize(fileLen, dltotal, dlnow, ultotal, ulnow);
            if ((long)*fileLen > reported)
            {
                reported = (long)*fileLen;
                double now = 0d;
                curl_easy_getinfo(curl, CURLINFO.CURLINFO_SPEED_DOWNLOAD, &now);
                ReportDownloadProgress(callback, reported, (long)dltotal, now);
            }
            return result;
        };
        _iobuf* file;
        fixed (byte* name = System.Text.Encoding.UTF8.GetBytes(GetPackagePath(d) + "\0"))
        fixed (byte* mode = System.Text.Encoding.ASCII.GetBytes("wb\0"))
        {
            file = fopen((sbyte*)name, (sbyte*)mode);
        }
        curl = curl_easy_init();
        curl_easy_setopt(curl, CURLoption.CURLOPT_URL, GetCString((std.CppNarrowString*)((nint)d + 12)));
        curl_easy_setopt(curl, CURLoption.CURLOPT_WRITEFUNCTION, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(write).ToPointer());
        curl_easy_setopt(curl, CURLoption.CURLOPT_WRITEDATA, file);
        curl_easy_setopt(curl, CURLoption.CURLOPT_NOPROGRESS, null);
        curl_easy_setopt(curl, CURLoption.CURLOPT_PROGRESSFUNCTION, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(progress).ToPointer());
        curl_easy_setopt(curl, CURLoption.CURLOPT_PROGRESSDATA, downloader);
        CURLcode code = curl_easy_perform(curl);
        long responseCode = 0L;
        double total = 0d;
        double speed = 0d;
        curl_easy_getinfo(curl, CURLINFO.CURLINFO_RESPONSE_CODE, &responseCode);
        curl_easy_getinfo(curl, CURLINFO.CURLINFO_CONTENT_LENGTH_DOWNLOAD, &total);
        curl_easy_getinfo(curl, CURLINFO.CURLINFO_SPEED_DOWNLOAD, &speed);
        *(int*)((nint)downloader + 7736) = (int)responseCode;
        curl_easy_cleanup(curl);
        if (file != null)
        {
            fclose(file);
        }
        System.GC.KeepAlive(write);
        System.GC.KeepAlive(progress);
        // Only what the callback's reports don't cover: an empty download, or a last count it
        // didn't see.
        if (reported == 0L || (long)*(double*)downloader != reported)
        {
            ReportDownloadProgress(callback, (long)*(double*)downloader, (long)total, speed);
        }
        ReportDownloadFinished(callback, (int)code);
    }

    /// <summary>
    /// The install thread's work: starts the downloaded package, then tells the application to
    /// exit so the installer can replace it. A package that can't be started reports no exit.
    /// </summary>
    internal unsafe static void InstallPackage(Updater* d)
    {
        UpdaterCallback* callback = (UpdaterCallback*)*(int*)((nint)d + 4);
        ReportInstallWillRelaunch(callback);
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(GetPackagePath(d)) { UseShellExecute = false }).Dispose();
        }
        catch (System.ComponentModel.Win32Exception)
        {
            return;
        }
        ReportExitApp(callback);
    }
}

/*
 * Takes a package URL from the command line, prints each of the updater's six events to the
 * console, downloads the package through the native updater, prints the response code and, with
 * --install, starts the install. The handlers are subscribed before the download runs so that its
 * reports are printed, and the URL is stored before RunDownloadThread reads it.
 */
using System;
using System.Text;
using ObteRex;

/// <summary>
/// Hears the updater's six events, downloads the package at the URL given (the part the update
/// check plays) and, with --install, starts it.
/// </summary>
internal static unsafe class Program
{
    private static int Main(string[] args)
    {
        // Without a URL the program prints its usage and returns 1; a second argument other than
        // --install is ignored.
        if (args.Length == 0)
        {
            Console.WriteLine("usage: ObteRex.Example.exe PACKAGE-URL [--install]");
            return 1;
        }
        UpdaterImpl updater = UpdaterSingleton.Instance();
        updater.CheckFinishedValidEvent += (sender, e) => Console.WriteLine("check finished: " + e.ErrorCode + " " + e.Msg);
        updater.DownloadBeginHandler += (sender, e) => Console.WriteLine("download begins");
        updater.DownloadProgressHandler += (sender, e) => Console.WriteLine("downloaded " + e.DownloadSize + " of " + e.TotalSize + " bytes at " + e.Speed + " bytes/s");
        updater.DownloadFinishedHandler += (sender, e) => Console.WriteLine("download finished: " + e.ErrorCode);
        updater.UpdaterInstallWillRelanchHandler += (sender, e) => Console.WriteLine("installer will relaunch");
        updater.UpdaterExitAppHandler += (sender, e) => Console.WriteLine("application should exit");

        Updater* native = (Updater*)Module1.GetUpdaterManager();
        byte[] url = Encoding.UTF8.GetBytes(args[0]);
        fixed (byte* p = url)
        {
            // The URL goes as UTF-8 into the std::string at +12. Its byte count is passed
            // explicitly because GetBytes adds no NUL.
            Module1.AssignChars((std.CppNarrowString*)((nint)native + 12), (sbyte*)p, (uint)url.Length);
        }
        Module1.RunDownloadThread(native);
        // The CDownloader's address is stored as a 32-bit value at +40 of the updater.
        Console.WriteLine("response code: " + Module1.GetResponseCode((CDownloader*)*(int*)((nint)native + 40)));
        if (args.Length > 1 && args[1] == "--install")
        {
            Module1.RunInstallThread(native);
        }
        return 0;
    }
}

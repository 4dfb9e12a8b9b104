/*
 * Tests the updater singleton and its six events, the native report calls that raise them, and the
 * download and install threads run against a local HTTP server. Heard subscribes to all six events
 * and records names and arguments in order. PackageServer serves byte arrays by path, and
 * UpdaterFor writes a URL into the manager at offset 12. Downloads are read back from the temp
 * directory under the URL's last segment. The status field at offset 8 and the downloader at
 * offset 40 are reached by raw offsets. The singleton outlives each test, so every Heard
 * unsubscribes on dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObteRex;
using Xunit;

public unsafe class UpdaterTests
{
    /// <summary>
    /// Lets a test ask for the singleton as if for the first time.
    /// </summary>
    private class FirstUse : UpdaterSingleton
    {
        /// <summary>
        /// Nested in a subclass so it can reach _instance; clearing it makes the next Instance()
        /// call create a new object.
        /// </summary>
        internal static void Forget()
        {
            _instance = null;
        }
    }

    /// <summary>
    /// What the singleton's six events delivered, in order.
    /// </summary>
    private class Heard : IDisposable
    {
        /// <summary>
        /// Both lists are filled under a lock on Events, since download events can arrive from
        /// another thread.
        /// </summary>
        internal readonly List<string> Events = new List<string>();
        internal readonly List<object> Args = new List<object>();
        private readonly UpdaterImpl updater;

        internal Heard(UpdaterImpl updater)
        {
            this.updater = updater;
            updater.CheckFinishedValidEvent += OnCheck;
            updater.DownloadBeginHandler += OnBegin;
            updater.DownloadProgressHandler += OnProgress;
            updater.DownloadFinishedHandler += OnFinished;
            updater.UpdaterInstallWillRelanchHandler += OnRelaunch;
            updater.UpdaterExitAppHandler += OnExit;
        }

        private void Add(string name, object args) { lock (Events) { Events.Add(name); Args.Add(args); } }
        private void OnCheck(object sender, CheckFinishedEventArgs args) { Add("check", args); }
        private void OnBegin(object sender, EventArgs args) { Add("begin", args); }
        private void OnProgress(object sender, DownloadProgressEventArgs args) { Add("progress", args); }
        private void OnFinished(object sender, DownloadFinishedEventArgs args) { Add("finished", args); }
        private void OnRelaunch(object sender, EventArgs args) { Add("relaunch", args); }
        private void OnExit(object sender, EventArgs args) { Add("exit", args); }

        /// <summary>
        /// Unsubscribes all six handlers so the shared singleton stops recording into this object
        /// after the test.
        /// </summary>
        public void Dispose()
        {
            updater.CheckFinishedValidEvent -= OnCheck;
            updater.DownloadBeginHandler -= OnBegin;
            updater.DownloadProgressHandler -= OnProgress;
            updater.DownloadFinishedHandler -= OnFinished;
            updater.UpdaterInstallWillRelanchHandler -= OnRelaunch;
            updater.UpdaterExitAppHandler -= OnExit;
        }
    }

    [Fact]
    public void OneInstanceEvenWhenManyThreadsAskFirst()
    {
        // Starts from no instance so the threads below race on creation.
        FirstUse.Forget();
        UpdaterImpl[] seen = new UpdaterImpl[8];
        // The barrier releases all eight threads together, so they reach Instance() at the same
        // moment.
        using (Barrier start = new Barrier(seen.Length))
        {
            Thread[] threads = Enumerable.Range(0, seen.Length).Select(i => new Thread(() => { start.SignalAndWait(); seen[i] = UpdaterSingleton.Instance(); })).ToArray();
            foreach (Thread thread in threads) thread.Start();
            foreach (Thread thread in threads) thread.Join();
        }
        Assert.NotNull(seen[0]);
        // Every thread, and a later call, must see the same object.
        Assert.All(seen, instance => Assert.Same(seen[0], instance));
        Assert.Same(seen[0], UpdaterSingleton.Instance());
    }

    [Fact]
    public void EachOnMethodReachesItsSubscriber()
    {
        UpdaterImpl updater = new UpdaterImpl();
        CheckFinishedEventArgs check = new CheckFinishedEventArgs { ErrorCode = 3 };
        DownloadProgressEventArgs progress = new DownloadProgressEventArgs { DownloadSize = 1 };
        DownloadFinishedEventArgs finished = new DownloadFinishedEventArgs { ErrorCode = 4 };
        // Raising before anyone subscribes must not throw.
        updater.OnUpdaterCheckFinished(check);
        updater.OnUpdaterDownloadBegin();
        updater.OnUpdaterExitApp();
        using (Heard heard = new Heard(updater))
        {
            updater.OnUpdaterCheckFinished(check);
            updater.OnUpdaterDownloadBegin();
            updater.OnUpdaterDownloadSize(progress);
            updater.OnUpdaterDownloadFinished(finished);
            updater.OnUpdaterInstallWillRelanch();
            updater.OnUpdaterExitApp();
            Assert.Equal(new[] { "check", "begin", "progress", "finished", "relaunch", "exit" }, heard.Events);
            // Arguments pass through as the same objects; the begin, relaunch and exit events
            // carry null.
            Assert.Equal(new object[] { check, null, progress, finished, null, null }, heard.Args);
        }
    }

    [Fact]
    public void EachReportRaisesItsEventOnTheSingleton()
    {
        using (Heard heard = new Heard(UpdaterSingleton.Instance()))
        {
            // The native text, accented characters included, must arrive unchanged as Msg; a null
            // message gives a null Msg.
            Module1.ReportCheckFinished(null, 7, Native.CString("Mise à jour prête"));
            Module1.ReportCheckFinished(null, 0, null);
            Module1.ReportDownloadBegin(null);
            // Size, total and speed map to DownloadSize, TotalSize and Speed: 10, 20 and 5.5.
            Module1.ReportDownloadProgress(null, 10L, 20L, 5.5);
            Module1.ReportDownloadFinished(null, 9);
            Module1.ReportInstallWillRelaunch(null);
            Module1.ReportExitApp(null);
            Assert.Equal(new[] { "check", "check", "begin", "progress", "finished", "relaunch", "exit" }, heard.Events);
            CheckFinishedEventArgs check = (CheckFinishedEventArgs)heard.Args[0];
            Assert.Equal(7, check.ErrorCode);
            Assert.Equal("Mise à jour prête", check.Msg);
            Assert.Null(((CheckFinishedEventArgs)heard.Args[1]).Msg);
            DownloadProgressEventArgs progress = (DownloadProgressEventArgs)heard.Args[3];
            Assert.Equal(10L, progress.DownloadSize);
            Assert.Equal(20L, progress.TotalSize);
            Assert.Equal(5.5, progress.Speed);
            Assert.Equal(9, ((DownloadFinishedEventArgs)heard.Args[4]).ErrorCode);
        }
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1 serving the given packages by name; any other name is 404. A
    /// package named "slow" sends its first half, then waits for Release.
    /// </summary>
    private class PackageServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> packages;
        internal readonly ManualResetEventSlim Started = new ManualResetEventSlim();
        internal readonly ManualResetEventSlim Release = new ManualResetEventSlim();
        internal readonly string Prefix;

        internal PackageServer(Dictionary<string, byte[]> packages)
        {
            this.packages = packages;
            // Binding to port 0 lets the OS pick a free port, which the listener takes over once
            // the probe is stopped.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop.
                try { context = listener.GetContext(); } catch (Exception) { return; }
                // The path without its leading slash is the package name: /slow gives slow.
                string name = context.Request.Url.AbsolutePath.Substring(1);
                byte[] body;
                // A failure on one request, such as a client hanging up, is swallowed so serving
                // continues.
                try
                {
                    if (!packages.TryGetValue(name, out body))
                    {
                        context.Response.StatusCode = 404;
                        body = new byte[0];
                    }
                    // The full length is declared up front even when only half is sent, so the
                    // client learns the total size.
                    context.Response.ContentLength64 = body.Length;
                    // Only "slow" is split: with 200000 bytes, 100000 go now and 100000 after
                    // Release; any other body goes whole and the second write sends nothing.
                    int half = name == "slow" ? body.Length / 2 : body.Length;
                    context.Response.OutputStream.Write(body, 0, half);
                    context.Response.OutputStream.Flush();
                    Started.Set();
                    // Every response, not only "slow", waits here for Release, for up to 20
                    // seconds.
                    Release.Wait(TimeSpan.FromSeconds(20));
                    context.Response.OutputStream.Write(body, half, body.Length - half);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            // Release is set first so that a response blocked in Serve can finish before the
            // listener closes.
            Release.Set();
            listener.Close();
        }
    }

    private static Updater* UpdaterFor(string url)
    {
        Updater* updater = (Updater*)Module1.GetUpdaterManager();
        // The URL string lives at offset 12 of the manager.
        Module1.AssignString((std.CppNarrowString*)((nint)updater + 12), Native.NarrowString(url));
        return updater;
    }

    [Fact]
    public void DownloadWritesThePackageAndReportsIt()
    {
        // 200000 bytes of i * 31 truncated to a byte, so the content differs from a zero-filled
        // file.
        byte[] package = Enumerable.Range(0, 200000).Select(i => (byte)(i * 31)).ToArray();
        using (PackageServer server = new PackageServer(new Dictionary<string, byte[]> { { "slow", package } }))
        using (Heard heard = new Heard(UpdaterSingleton.Instance()))
        {
            // The second half is sent only once the first has been reported.
            DownloadProgressEventHandler release = (sender, args) => server.Release.Set();
            // Releasing on the first progress event guarantees at least two progress reports, one
            // for each half.
            UpdaterSingleton.Instance().DownloadProgressHandler += release;
            Updater* updater = UpdaterFor(server.Prefix + "slow");
            Assert.Equal(0u, Module1.RunDownloadThread(updater));
            UpdaterSingleton.Instance().DownloadProgressHandler -= release;
            // The package is saved in the temp directory under the last path segment.
            Assert.Equal(package, File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "slow")));
            DownloadProgressEventArgs[] progress = heard.Args.OfType<DownloadProgressEventArgs>().ToArray();
            Assert.True(progress.Length >= 2);
            Assert.Equal(new[] { "begin" }.Concat(Enumerable.Repeat("progress", progress.Length)).Concat(new[] { "finished" }), heard.Events);
            Assert.Null(heard.Args[0]);
            // Each progress report must show more bytes than the one before, ending at 200000,
            // with TotalSize taken from the declared length.
            Assert.All(progress.Zip(progress.Skip(1), (before, after) => after.DownloadSize - before.DownloadSize), growth => Assert.True(growth > 0));
            Assert.Equal(package.Length, progress.Last().DownloadSize);
            Assert.All(progress, each => Assert.Equal(package.Length, each.TotalSize));
            Assert.True(progress.Last().Speed > 0);
            Assert.Equal(0, ((DownloadFinishedEventArgs)heard.Args.Last()).ErrorCode);
            // The downloader is read from offset 40 to get the HTTP status.
            Assert.Equal(200, Module1.GetResponseCode((CDownloader*)*(int*)((nint)updater + 40)));

            // The returned pointer is discarded: the 404 check reads through updater, so it
            // expects the same manager back from GetUpdaterManager.
            UpdaterFor(server.Prefix + "missing.bin");
            Module1.RunDownloadThread(updater);
            Assert.Equal(404, Module1.GetResponseCode((CDownloader*)*(int*)((nint)updater + 40)));
        }
    }

    [Fact]
    public void CancelStatusEndsATransferInProgress()
    {
        // 400000 zero bytes; nothing sets Release, so the server holds back the second half and
        // only cancellation can end the transfer.
        using (PackageServer server = new PackageServer(new Dictionary<string, byte[]> { { "slow", new byte[400000] } }))
        using (Heard heard = new Heard(UpdaterSingleton.Instance()))
        {
            Updater* updater = UpdaterFor(server.Prefix + "slow");
            Thread download = new Thread(() => Module1.RunDownloadThread(updater));
            download.Start();
            // Waits until the first half is on the wire, so that the status change hits a transfer
            // in progress.
            Assert.True(server.Started.Wait(TimeSpan.FromSeconds(20)));
            *(int*)((nint)updater + 8) = 1;
            // Status 1 at offset 8 is processed while the download runs, and the field is then set
            // to -1.
            Module1.ProcessUpdaterStatus(updater);
            *(int*)((nint)updater + 8) = -1;
            Assert.True(download.Join(TimeSpan.FromSeconds(20)));
            // The cancelled download ends with error code 42 in the finished event.
            Assert.Equal(42, ((DownloadFinishedEventArgs)heard.Args.Last()).ErrorCode);
        }
    }

    [Fact]
    public void NoUpdaterNoWork()
    {
        using (Heard heard = new Heard(UpdaterSingleton.Instance()))
        {
            // A null updater returns 0 at once and raises no event.
            Assert.Equal(0u, Module1.RunDownloadThread(null));
            Assert.Equal(0u, Module1.RunInstallThread(null));
            Assert.Empty(heard.Events);
        }
    }

    [Fact]
    public void InstallStartsThePackageThenAsksTheAppToExit()
    {
        string marker = Path.Combine(Path.GetTempPath(), "obterex-installer-ran");
        File.Delete(marker);
        // A shell script that writes "ran" into the marker file, so the test can see that it was
        // started.
        byte[] script = System.Text.Encoding.ASCII.GetBytes("#!/bin/sh\necho ran > '" + marker + "'\n");
        using (PackageServer server = new PackageServer(new Dictionary<string, byte[]> { { "installer.sh", script } }))
        {
            // Released up front so the whole response is not held for 20 seconds.
            server.Release.Set();
            Updater* updater = UpdaterFor(server.Prefix + "installer.sh");
            Module1.RunDownloadThread(updater);
            string package = Path.Combine(Path.GetTempPath(), "installer.sh");
            // Made executable because the install step runs the downloaded file.
            Process.Start("chmod", "+x " + package).WaitForExit();

            using (Heard heard = new Heard(UpdaterSingleton.Instance()))
            {
                *(int*)((nint)updater + 8) = 0;
                // With status 0 the install raises relaunch then exit, and resets the status field
                // to -1.
                Module1.RunInstallThread(updater);
                Assert.Equal(new[] { "relaunch", "exit" }, heard.Events);
                Assert.Equal(-1, *(int*)((nint)updater + 8));
            }
            // The marker may appear after RunInstallThread returns, so it is polled up to 100
            // times at 100 ms, 10 seconds in all.
            for (int i = 0; i < 100 && !File.Exists(marker); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("ran", File.ReadAllText(marker).Trim());

            File.Delete(package);
            using (Heard heard = new Heard(UpdaterSingleton.Instance()))
            {
                Module1.RunInstallThread(updater);
                // With the package deleted only relaunch is raised; exit is not.
                Assert.Equal(new[] { "relaunch" }, heard.Events);
            }
        }
    }
}

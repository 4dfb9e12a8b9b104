/*
 * Exposes a native updater to managed code through one shared object with .NET events.
 * UpdaterSingleton.Instance builds the UpdaterImpl on first use, and its constructor fetches the
 * native manager and registers a callback with it. Each On method turns one native report into its
 * event, and the begin, relaunch and exit notices pass null arguments.
 */
using System;
using System.Threading;
using ObteRex;

namespace ObteRex
{
    public delegate void DownloadProgressEventHandler(Object sender, DownloadProgressEventArgs args);
    public delegate void UpdaterInstallWillRelanchEventHandler(Object sender, EventArgs args);

    public class UpdaterSingleton
    {
        /// <summary>
        /// Null until the first Instance call sets it under the mutex.
        /// </summary>
        protected static UpdaterImpl _instance;
        protected static Mutex SyncLock = new Mutex();
        public static UpdaterImpl Instance()
        {
            // The unlocked check avoids the mutex once the instance is built; the locked recheck
            // stops two racing threads from each constructing an instance and registering a
            // callback.
            if (_instance == null)
            {
                SyncLock.WaitOne();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new UpdaterImpl();
                    }
                }
                finally
                {
                    // Released in finally so that a throwing constructor does not leave later
                    // callers blocked.
                    SyncLock.ReleaseMutex();
                }
            }
            return _instance;
        }

        protected UpdaterSingleton()
        {
        }
    }

    public class UpdaterImpl : UpdaterSingleton
    {
        // 更新检查完成通知
        public event CheckFinishedEventHandler CheckFinishedValidEvent;
        // 下载开始
        public event DownloadBeginEventHandler DownloadBeginHandler;
        // 下载进度，更新大小
        public event DownloadProgressEventHandler DownloadProgressHandler;
        // 更新下载完成通知
        public event DownloadFinishedEventHandler DownloadFinishedHandler;
        // 安装程序将要启动
        public event UpdaterInstallWillRelanchEventHandler UpdaterInstallWillRelanchHandler;
        // 程序将要退出
        public event UpdaterExitAppEventHandler UpdaterExitAppHandler;

        private unsafe IUpdaterManager* m_updaterObj;

        /// <summary>
        /// Joins this object to the native updater: registers a native callback whose reports
        /// reach UpdaterSingleton.Instance().
        /// </summary>
        public unsafe UpdaterImpl()
        {
            m_updaterObj = Module1.GetUpdaterManager();
            // The callback gets raw memory of UpdaterCallback's size and is handed to this same
            // manager.
            Module1.SetCallback((Updater*)m_updaterObj, (IUpdaterCallback*)Module1.@new((uint)sizeof(UpdaterCallback)));
        }

        public void OnUpdaterCheckFinished(CheckFinishedEventArgs args)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the check and the call cannot cause a null dereference.
            CheckFinishedEventHandler handler = CheckFinishedValidEvent;
            if (handler != null) handler(this, args);
        }
        public void OnUpdaterDownloadBegin()
        {
            DownloadBeginEventHandler handler = DownloadBeginHandler;
            // Handlers get null, not EventArgs.Empty.
            if (handler != null) handler(this, null);
        }
        public void OnUpdaterDownloadSize(DownloadProgressEventArgs args)
        {
            DownloadProgressEventHandler handler = DownloadProgressHandler;
            if (handler != null) handler(this, args);
        }

        public void OnUpdaterDownloadFinished(DownloadFinishedEventArgs args)
        {
            DownloadFinishedEventHandler handler = DownloadFinishedHandler;
            if (handler != null) handler(this, args);
        }
        public void OnUpdaterInstallWillRelanch()
        {
            UpdaterInstallWillRelanchEventHandler handler = UpdaterInstallWillRelanchHandler;
            if (handler != null) handler(this, null);
        }

        public void OnUpdaterExitApp()
        {
            UpdaterExitAppEventHandler handler = UpdaterExitAppHandler;
            if (handler != null) handler(this, null);
        }

    }

}

using Xilium.CefGlue;

namespace Pelteria.Cef
{
    /// <summary>
    /// CEF for the program: its sub-processes, its message loop, and the browsers that load pages
    /// for requests that must go through a browser (a few workers at a time).
    /// </summary>
    public class CefManager
    {
        /// <summary>
        /// Limits the worker counts below, not LoadPage itself, which never waits for a free
        /// worker. With one page loading there is 2 - 1 = 1 idle worker.
        /// </summary>
        private const int MaxWorkers = 2;

        private static readonly object defaultLock = new object();
        private int currentLocks;

        public static bool IsUsingChromely { get; set; }

        public static CefManager? Default { get; private set; }

        public int CurrentLocks => Volatile.Read(ref currentLocks);
        /// <summary>
        /// Math.Max keeps this at 0 when more loads run at once than MaxWorkers.
        /// </summary>
        public int CurrentIdleWorkers => Math.Max(0, MaxWorkers - CurrentLocks);
        public bool IsBusyForScheduling => CurrentIdleWorkers == 0;
        /// <summary>
        /// True only when more than one worker is idle, which with MaxWorkers 2 means no page is
        /// loading.
        /// </summary>
        public bool HasIdleWorkersForProxySearchState => CurrentIdleWorkers > 1;

        public static bool IsCefSubprocess(string[] args)
        {
            // CEF starts its sub-processes with a --type= switch; the main process gets none.
            return args.Any(a => a.StartsWith("--type="));
        }

        public static int ExecuteCefSubprocess(ref string[] args)
        {
            return CefRuntime.ExecuteProcess(args);
        }

        public static void RunMessageLoop()
        {
            CefRuntime.RunMessageLoop();
        }

        /// <summary>Ends the message loop, and the Chromely window's with it.</summary>
        public static void StopMessageLoop()
        {
            CefRuntime.QuitMessageLoop();
            Chromely.Window.Current?.Close();
        }

        public static void ShutdownCef()
        {
            CefRuntime.Shutdown();
        }

        public static string GetChromelyCachePath()
        {
            var path = Path.Combine(Paths.Def.PelteriaDataFolderUser, "cef-cache");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Loads a page in a browser and gives back its HTML.</summary>
        public static string LoadPage(string url, string userAgent, int timeout, CancellationToken cancellationToken)
        {
            CefManager manager;
            lock (defaultLock)
            {
                // Created under the lock so that concurrent first loads share one instance and one
                // counter.
                manager = Default ??= new CefManager();
            }
            // Counted before the browser exists and uncounted in finally, so a failed or timed-out
            // load still frees its worker.
            Interlocked.Increment(ref manager.currentLocks);
            CefBrowser? browser = null;
            try
            {
                browser = CefBrowserHost.CreateBrowserSync(url, userAgent);
                var source = browser.GetMainFrame().GetSourceAsync(cancellationToken);
                if (!source.Wait(timeout, cancellationToken))
                    throw new TimeoutException("The page did not load in " + timeout + " ms: " + url);
                return source.Result;
            }
            finally
            {
                // Closed with force even after a time-out, so no browser is left loading.
                browser?.GetHost().CloseBrowser(true);
                Interlocked.Decrement(ref manager.currentLocks);
            }
        }
    }
}

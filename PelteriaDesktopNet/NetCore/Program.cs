/*
 * Picks what role the process plays and starts it. A macOS launch from a disk image is turned into
 * an install, a host-argument launch runs only the sub-program listener, and CEF subprocess
 * launches skip the single-instance mutex and AppSession initialization. Otherwise the main
 * process takes a named mutex, or opens the browser at the running instance's URL and exits. It
 * then initializes the session, runs the Kestrel API on a background task and blocks in the
 * Chromely window until it closes. Shutdown handlers share one Interlocked flag, so CEF cleanup
 * runs once whichever exit event fires first.
 */
using Chromely.Core;
using Chromely.Core.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Pelteria.Cef;
using Pelteria.Diagnostics;
using Pelteria.HostServices;
using Pelteria.NetCore.ChromelyApi;
using Pelteria.NetCore.KestrelApi;
using Pelteria.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Pelteria.NetCore
{
    class Program
    {
        /// <summary>
        /// The Kestrel listen address, also opened in the browser when another instance already
        /// holds the mutex or the port.
        /// </summary>
        const string url = "http://localhost:58400";

        /// <summary>
        /// Kept in a static field so the named mutex stays referenced and owned while the process
        /// runs.
        /// </summary>
        static Mutex singleton;
        /// <summary>
        /// 0 until the first shutdown event, then 1; changed only through Interlocked.
        /// </summary>
        private static int shutdownStarted;

        public static void Main(string[] args)
        {
            // Registered before anything else so every later exit path triggers CEF cleanup.
            RegisterShutdownHandlers();

            // We don't go past this if the app was launched from the dmg image
            if (!CheckMacOSInstall(args))
                return;

            if (PelteriaHostSubProgramServer2.CheckIfStartsWithHostArgument(args))
            {
                PelteriaHostSubProgramServer2.StartListening(args);
                return;
            }

            CefManager.IsUsingChromely = true;  // Habilita janelas nativas

            // This is used for testing
            if (args.Any(a => a.Contains("cef-host.log")))
            {
                // A result of 0 or more is an exit code for a CEF subprocess run; a negative value
                // lets startup continue.
                int exitCheck = CefManager.ExecuteCefSubprocess(ref args);
                if (exitCheck >= 0)
                    Environment.Exit(exitCheck);
            }

            // The same executable serves as the CEF browser subprocess, so subprocess launches
            // must skip the mutex and full initialization.
            if (!CefManager.IsCefSubprocess(args))
            {
                try
                {
                    // initiallyOwned is granted only when the mutex is new. If another process
                    // holds it, the zero-timeout WaitOne below returns false at once.
                    singleton = new Mutex(true, "Pelteria - Plagiarism Detector");

                    if (!singleton.WaitOne(TimeSpan.Zero, true))
                    {
                        // The application can't be started, it's already running
                        SystemUtil.OpenBrowser(url);
                        singleton.Close();
                        return;
                    }
                }
                catch (Exception e)
                {
                    // A failing mutex check is only logged, and startup continues as if no other
                    // instance exists.
                    Logger.Log(e, "PelteriaIsAlreadyRunningCheck");
                }

                // In this time checks whether application can continue
                if (!AppSession.Initialize(args))
                {
                    // The null check covers the case where the Mutex constructor threw and
                    // singleton was never assigned.
                    singleton?.Close();
                    return;
                }
            }

            // The Kestrel API must be running
            Task.Run(() =>
            {
                try
                {
                    KestrelCreateHostBuilder(args).Build().Run();
                    CefManager.StopMessageLoop();
                }
                catch (IOException)
                {
                    SystemUtil.OpenBrowser(url);
                    CefManager.ShutdownCef();
                    Environment.Exit(1);
                }
            });

            if (CefManager.IsUsingChromely)
            {
                // Blocks until the Chromely app finishes running.
                StartChromely(args);
            }
            else
            {
                // Blocking until all CEF windows are closed
                CefManager.RunMessageLoop();
                CefManager.ShutdownCef();
            }
        }

        private static void RegisterShutdownHandlers()
        {
            AppDomain.CurrentDomain.ProcessExit += (_, __) => BeginShutdown();
            AppDomain.CurrentDomain.UnhandledException += (_, __) => BeginShutdown();
            Console.CancelKeyPress += (_, __) => BeginShutdown();
        }

        private static void BeginShutdown()
        {
            // Exchange returns the previous value, so only the first caller sees 0. A later
            // ProcessExit after CancelKeyPress sees 1 and returns.
            if (Interlocked.Exchange(ref shutdownStarted, 1) != 0)
                return;

            // Each step has its own try so a failure in the flag update can't skip CEF shutdown,
            // and nothing escapes from an event handler.
            try { GlobalParameters.IsExitingApplication = true; } catch { }
            try { CefManager.ShutdownCef(); } catch { }
        }

        internal static void StartChromely(string[] args)
        {
            IChromelyConfiguration config = DefaultConfiguration.CreateForRuntimePlatform();

            // If StartUrl is not assigned, ResourceSchemeHandlerFactory gives a error
            config.StartUrl = "http://dist/index.html";

            string cefCachePath = CefManager.GetChromelyCachePath();

            // ??= creates the collections only when the default configuration left them null, so
            // the Add calls below can't hit null.
            config.CommandLineArgs ??= new Dictionary<string, string>();
            config.CommandLineArgs.Add("disable-smooth-scrolling", "1");

            config.CommandLineOptions ??= new List<string>();
            config.CommandLineOptions.Add("no-zygote");

            config.CommandLineOptions.Add("no-sandbox");
            config.CommandLineOptions.Add("disable-gpu-compositing");
            config.CommandLineOptions.Add("disable-gpu");
            config.CommandLineOptions.Add("disable-software-rasterizer");
            config.CommandLineOptions.Add("enable-begin-frame-scheduling");

            // Disable unnecessary features
            config.CommandLineOptions.Add("disable-webgl");
            config.CommandLineOptions.Add("disable-accelerated-compositing");
            config.CommandLineOptions.Add("mute-audio");

            // These settings point CEF at the executable's folder and use this executable as the
            // browser subprocess, which is why Main checks IsCefSubprocess.
            config.CustomSettings.Add("FrameworkDirPath", Paths.Def.PelteriaExecutableFolderPath);
            config.CustomSettings.Add("ResourcesDirPath", Paths.Def.PelteriaExecutableFolderPath);
            config.CustomSettings.Add("BrowserSubprocessPath", Paths.Def.PelteriaExecutableFullPath);
            config.CustomSettings.Add("WindowlessRenderingEnabled", "true");
            config.CustomSettings.Add("MainBundlePath", Paths.Def.PelteriaExecutableFolderPath);
            config.CustomSettings.Add("CACHEPATH", cefCachePath);

            config
                .CefDownloadOptions.AutoDownloadWhenMissing = false;

            //  Set Window options
            config.WindowOptions.RelativePathToIconFile = "ico pelteria green.ico";
            config.WindowOptions.Size = new WindowSize(1070, 550);

            config.UrlSchemes.Add(new Chromely.Core.Network.UrlScheme(
                "alt-local-resource",
                "http",
                "dist",
                "",
                Chromely.Core.Network.UrlSchemeType.LocalResource
                )
                );

            config.WindowOptions.Title = "Pelteria";
            config.WindowOptions.WindowFrameless = false;
            // The CEF log goes to the user data folder instead of the working directory.
            config.CustomSettings["cefLogFile"] = System.IO.Path.Combine(Paths.Def.PelteriaDataFolderUser, "cef.log");

            // If Config is null, the else branch applies and logging is limited to errors.
            if (GlobalParameters.Config?.EnableDebugMode ?? false)
            {
                config.CustomSettings["logSeverity"] = "verbose";
                config.DebuggingMode = true;
            }
            else
            {
                config.CustomSettings["logSeverity"] = "error";
                config.DebuggingMode = false;
            }
            AppBuilder.Create(args).UseConfig<DefaultConfiguration>(config)
                .UseWindow<PelteriaChromelyWindow>()
                .UseApp<PelteriaChromelyApp>()
                .Build().Run();
        }

        /// <summary>
        /// Builds the Kestrel host bound to the fixed url, with Startup configuring its services
        /// and pipeline.
        /// </summary>
        public static IHostBuilder KestrelCreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
         .ConfigureWebHostDefaults(webBuilder =>
         {
             webBuilder
             .UseUrls(url)
             .UseStartup<Startup>();

         });

        /// <summary>
        /// Returns true to let Main continue. Any command-line argument, or a platform other than
        /// macOS, skips the check. A macOS launch from a mounted volume or an AppTranslocation path
        /// is turned into a copy into /Applications, and the process then exits.
        /// </summary>
        public static bool CheckMacOSInstall(string[] args)
        {
            var isNotFromDMG = args?.Length > 0;

            if (isNotFromDMG)
                return true;

            if (!OS.IsMacOS())
                return true;

            // Force the .NET runtime culture from the macOS system language.
            // Wrapped in try/catch so a failure here never aborts startup.
            try
            {
                string sysLang = SystemUtil.GetMacSystemLanguage();
                if (!string.IsNullOrEmpty(sysLang))
                {
                    System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(sysLang);
                    System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;
                }
            }
            catch (Exception ex)
            {
                Pelteria.Diagnostics.Logger.Log("GetMacSystemLanguage failed: " + ex);
            }


            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory points inside the bundle, so climbing three levels reaches the folder
            // that holds the .app. For example, /Volumes/X/PelteriaMac.app/Contents/MacOS/ becomes
            // /Volumes/X.
            string fullAppPath = Path.GetFullPath(Path.Combine(baseDir, "..", "..", ".."));
            string dstPath = "/Applications/PelteriaMac.app";

            // JIT Translocation = running from readonly volume mounted from inside dmg image or some other place
            // Check if our app is running from readonly image volume or inside dmg
            if (!baseDir.StartsWith("/Volumes/", StringComparison.InvariantCultureIgnoreCase) &&
                !fullAppPath.Contains("AppTranslocation", StringComparison.InvariantCultureIgnoreCase))
                return true;

            Pelteria.Diagnostics.Logger.Log(GlobalResources.MsgPelteriaMacInstall);
            Pelteria.Diagnostics.Logger.Log($"Application Path: {baseDir}");
            Pelteria.Diagnostics.Logger.Log($"Target Path: {dstPath}");

            // Declining the install exits the process with code 1.
            if (!SystemUtil.ShowMessageBox(GlobalResources.MsgPelteriaMacInstall, "Pelteria Install"))
            {
                Pelteria.Diagnostics.Logger.Log($"!userAcceptedInstallation");
                Environment.Exit(1);
                return false;
            }

            try
            {
                // Run mac installation (move application from image to disk)
                string srcPath = Path.Combine(fullAppPath, "PelteriaMac.app");

                // Any existing copy is deleted recursively first, so the destination holds only
                // the freshly copied tree.
                if (Directory.Exists(dstPath))
                    Directory.Delete(dstPath, true);

                SystemUtil.CopyDirectory(srcPath, dstPath);


                if (SystemUtil.ShowMessageBox(GlobalResources.MsgPelteriaMacInstallSuccess, "Pelteria Install"))
                {
                    // Show notification to user and open Destination Folder, just if user clicked yes button
                    Process.Start(new ProcessStartInfo("open", dstPath) { UseShellExecute = true });
                }

                // Finish current image process containing readonly image files
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                Pelteria.Diagnostics.Logger.Log(e, "MoveToApplications");
                SystemUtil.ShowMessageBox("Failed to move the application: " + e.ToString(), "Alert");
            }

            // Reached only when the copy failed, since success ends the process with Exit(0); Main
            // then returns without starting.
            return false;
        }


    }



}

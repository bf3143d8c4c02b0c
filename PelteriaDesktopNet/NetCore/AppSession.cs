/*
 * Boots the process-wide state in a fixed order. The working directory moves to the entry
 * executable's folder, folders are created and old temp files removed, and settings load. Text
 * extractors and search engine libraries are then initialized, and only after that is the shared
 * AnalysisSession created and the serial key check started. A delayed background task later
 * refreshes and tests the proxy list. Initialize returns false when settings fail to load or the
 * directory is missing, and the caller then stops startup.
 */
using Pelteria.Diagnostics;
using Pelteria.PlagiarismAnalyzer;
using Pelteria.PlagiarismAnalyzer.SearchEngines;
using Pelteria.Settings;
using Pelteria.Util;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Pelteria.NetCore
{
    static class AppSession
    {
        /// <summary>
        /// Shared by the API controllers; it stays null until Initialize gets past settings loading
        /// and creates it.
        /// </summary>
        static public AnalysisSession AnalysisSession;

        /// <summary>Initialize here bootstrap related</summary>
        static public bool Initialize(string[] args)
        {
            try
            {
                // Alterando o directorio, para o KestrelAPI servir os arquivos do Angular corretamente
                string currentExePath = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
                Console.WriteLine("Assembly Location " + currentExePath);

                // For .NET Core, using Executing Location, I was getting folder where .exe was with relative reference
                var workingDirectory = Path.Combine(currentExePath);
                // Must come before the folder and settings steps, which can resolve relative paths
                // against the current directory.
                Directory.SetCurrentDirectory(workingDirectory);
                Console.WriteLine("New working dir: " + workingDirectory);

                Paths.Def.CheckAndCreateFolders();

                // Deletando arquivos de Log e arquivos temporarios antigos 
                Paths.CleanOldTempFiles();
                Pelteria.Util.GlobalParameters.ExperimentalDB = false;

                Action<string> logger = (msg) => { Console.WriteLine(msg); };

                // A false result ends Initialize before the analysis session exists, so
                // AnalysisSession stays null.
                if (!ProgramInitialization.InitSettings(logger, "VelneVia", args))
                    return false;

                Pelteria.DocumentParser.TextExtractorSettingsLoader.InitializeTextExtractors();

                SEManager.LoadEnginesLibraries();

                AppSession.AnalysisSession = new AnalysisSession();

                Communication.SerialKeyVerification.Instance.StartSerialKeyCheck();

                // Not awaited: Initialize returns true right away and the proxy work starts about
                // ten seconds later on the thread pool.
                Task.Delay(10000).ContinueWith(_ =>
                {
                    if (Pelteria.Util.GlobalParameters.Config.AutoupdateProxyList)
                    {
                        Pelteria.Communication.ProxyListManager.Def.ProxyScraper.UpdateProxiesFromWeb(onlyIfCurrentListIsOld: false);
                    }

                    Pelteria.Communication.ProxyListManager.Def.ProxyTester.RunTestsBackground(Communication.ProxyTester.CanRunProxyTestsBackgroundForPelteriaDesktop);
                });


                return true;
            }
            catch (DirectoryNotFoundException e)
            {
                Console.WriteLine("The specified directory does not exist. {0}", e);
                return false;
            }
        }
    }


}

/*
 * Computes where the app keeps its executables, user data, shared data and index files, and holds
 * the app-wide cancellation source. The static Def instance is built when the Paths type is first
 * used, so all folder paths are fixed from then on. The instance methods build their file paths
 * from Def's folders, not from their own instance. The file helpers never throw: a missing source
 * is a no-op and any error is swallowed. MarkCurrentSessionRunning, CheckTerminatedAbruptly and
 * ReadRunningSessionStartUtc all use the same marker file, pelteria-running.tmp, in the user data
 * folder.
 */
using Pelteria.Diagnostics;
using Pelteria.Util;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Pelteria
{
    /// <summary>
    /// Holds one process-wide CancellationTokenSource. Stop cancels it, and that cancels every
    /// source made by CreateLinkedTokenSource, while cancelling a linked source leaves the app
    /// token untouched.
    /// </summary>
    public static class AppLifetime
    {
        // Único ponto de verdade de cancelamento do app
        public static readonly CancellationTokenSource Cts = new();

        public static CancellationToken Token => Cts.Token;

        /// <summary>
        /// Cts is readonly and is never replaced, so after Stop the Token stays cancelled and any
        /// linked source created later starts out already cancelled.
        /// </summary>
        public static void Stop() => Cts.Cancel();

        // Conveniência: cria um CTS ligado ao token do app
        public static CancellationTokenSource CreateLinkedTokenSource()
            => CancellationTokenSource.CreateLinkedTokenSource(Token);
    }

    public class Paths
    {

        public readonly string PelteriaExecutableFolderPath;
        public readonly string PelteriaExecutableFullPath;
        public readonly string PelteriaDataFolderUser;
        public readonly string PelteriaDataFolderShared;
        public readonly string DataSharedFileName;
        public readonly string DataSharedFileNameRedundancy;
        public readonly string DataFileName;
        public readonly string LibPath;
        public readonly string AbiwordExecutable;
        public readonly string DocToTextExecutable;
        public readonly string PdfToTextExecutable;
        public readonly string LocalFTSDatabaseFolder;

        public readonly string DefaultLocalFTSDatabase;
        public readonly string DefaultLocalAnalysisDatabase;

        public readonly string DefaultResultsBackUpFolder;


        public readonly string SearchEnginesConfigurationAppDataFile;
        public readonly string SearchEnginesConfigurationInstallationFile;
        public readonly string SearchEnginesConfigurationDevProjectFile;

        public Paths()
        {
            // Uses the entry assembly's folder, falling back to the executing assembly when there
            // is no entry assembly.
            PelteriaExecutableFolderPath = new FileInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).DirectoryName!;
            if (OS.IsWindows())
            {
                // The executable name depends on the entry assembly's name: "SearcherBot" selects
                // SearcherBot, and anything else selects PelteriaDesktopNet. Only the Windows
                // branch adds ".exe".
                if ("SearcherBot".Equals(Assembly.GetEntryAssembly()?.GetName()?.Name))
                {
                    PelteriaExecutableFullPath = Path.Combine(PelteriaExecutableFolderPath, "SearcherBot.exe");
                }
                else
                {
                    PelteriaExecutableFullPath = Path.Combine(PelteriaExecutableFolderPath, "PelteriaDesktopNet.exe");
                }
            }
            else
            { // Linux family or Mac
                if ("SearcherBot".Equals(Assembly.GetEntryAssembly()?.GetName()?.Name))
                {
                    PelteriaExecutableFullPath = Path.Combine(PelteriaExecutableFolderPath, "SearcherBot");
                }
                else
                {
                    PelteriaExecutableFullPath = Path.Combine(PelteriaExecutableFolderPath, "PelteriaDesktopNet");
                }
            }

            // Both folders are chosen by OS alone. The constructor does not create them;
            // CheckAndCreateFolders does that.
            PelteriaDataFolderUser = DetectWritableUserDataFolder();
            PelteriaDataFolderShared = DetectWritableSharedFolder();
            if (OS.IsLinux())
            {
                Console.WriteLine("PelteriaDataFolderUser: " + PelteriaDataFolderUser);
                Console.WriteLine("PelteriaDataFolderShared: " + PelteriaDataFolderShared);
            }

            // The shared data.xml has a backup copy in the user folder under the name
            // datashared.xml, so it cannot collide with the user's own data.xml there.
            DataSharedFileName = Path.Combine(PelteriaDataFolderShared, "data.xml");
            DataSharedFileNameRedundancy = Path.Combine(PelteriaDataFolderUser, "datashared.xml");
            DataFileName = Path.Combine(PelteriaDataFolderUser, "data.xml");
            LibPath = Path.Combine(PelteriaExecutableFolderPath, "lib");

            // These helper tool paths under lib carry ".exe" on every OS, unlike
            // PelteriaExecutableFullPath.
            AbiwordExecutable = Path.Combine(LibPath, "abiword", "bin", "AbiWord.exe");


            DocToTextExecutable = Path.Combine(LibPath, "dt.exe");
            PdfToTextExecutable = Path.Combine(LibPath, "pdftotext.exe");

            SearchEnginesConfigurationAppDataFile = Path.Combine(PelteriaDataFolderUser, "engines.xml");
            SearchEnginesConfigurationInstallationFile = Path.Combine(PelteriaExecutableFolderPath, "engines.xml");
            // The dev-project path is the same file as the installation copy.
            SearchEnginesConfigurationDevProjectFile = SearchEnginesConfigurationInstallationFile;

            // The full-text index database sits in its own "index" subfolder, while pelteriadb.db
            // sits directly in the user folder.
            LocalFTSDatabaseFolder = Path.Combine(PelteriaDataFolderUser, "index");
            DefaultLocalFTSDatabase = Path.Combine(LocalFTSDatabaseFolder,
                                                                    "sqlindex.db");
            DefaultLocalAnalysisDatabase = Path.Combine(PelteriaDataFolderUser,
                                                                    "pelteriadb.db");

            var MyDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            DefaultResultsBackUpFolder = Path.Combine(MyDocumentsFolder, "Pelteria");

        }


        /// <summary>
        /// Chooses the folder by OS only and makes no test that it can be written. macOS and Linux
        /// use ~/Pelteria/Config, and any other OS uses LocalApplicationData\Pelteria.
        /// </summary>
        private static string DetectWritableUserDataFolder()
        {
            if (OS.IsMacOS())
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pelteria", "Config");
            }

            if (OS.IsLinux())
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pelteria", "Config");
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pelteria");
        }

        /// <summary>
        /// macOS uses a fixed /Users/Shared path, and Linux uses the per-user LocalApplicationData.
        /// Any other OS uses CommonApplicationData, which is shared by all users.
        /// </summary>
        private static string DetectWritableSharedFolder()
        {
            if (OS.IsMacOS())
            {
                return "/Users/Shared/Pelteria";
            }
            if (OS.IsLinux())
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pelteria", "Config");
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelteria");
        }

        /// <summary>
        /// Each folder is created in its own try block, so one failure does not stop the others.
        /// Only a failure on the shared folder is logged.
        /// </summary>
        internal void CheckAndCreateFolders()
        {
            try
            {
                if (!Directory.Exists(PelteriaDataFolderUser))
                {
                    Directory.CreateDirectory(PelteriaDataFolderUser);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (!Directory.Exists(PelteriaDataFolderShared))
                {
                    Directory.CreateDirectory(PelteriaDataFolderShared);
                    // Runs only when the shared folder was just created, not when it already
                    // existed.
                    GrantPermission(PelteriaDataFolderShared);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e, "Creating PelteriaDataFolderShared");
            }

            try
            {
                if (!Directory.Exists(LocalFTSDatabaseFolder))
                {
                    Directory.CreateDirectory(LocalFTSDatabaseFolder);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (!Directory.Exists(DefaultResultsBackUpFolder))
                {
                    Directory.CreateDirectory(DefaultResultsBackUpFolder!);
                }
            }
            catch (Exception)
            {
            }
        }

        internal static void GrantPermission(string path)
        {
            // Placeholder:
            // On the installation exe (InnoSetup) file there is instruction to grant full acess permission on c:\programData\pelteria
        }

        public static string TempDir => Path.GetTempPath();

        /// <summary>
        /// If Logger.CleanLogFiles or the temp folder listing throws, the outer catch skips the
        /// rest, including the analysis file deletes.
        /// </summary>
        public static void CleanOldTempFiles()
        {
            try
            {
                Logger.CleanLogFiles();
                DirectoryInfo dirInfo = new DirectoryInfo(TempDir);
                foreach (var f in dirInfo.GetFiles("dtpl_*"))
                {
                    // Worked case: a dtpl_ file created 8 days ago gives CreationTime + 7 days,
                    // which is still before now, so it is deleted. A file created 6 days ago is
                    // kept. Each delete is guarded on its own so one locked file does not stop the
                    // loop.
                    if (f.CreationTime.AddDays(7) < DateTime.Now)
                        try { f.Delete(); } catch (Exception) { };
                }

                DeleteFileSafe(Path.Combine(Def.PelteriaDataFolderUser, "analysis.xml"));
                DeleteFileSafe(Path.Combine(Def.PelteriaDataFolderUser, "analysis.bkp.xml"));
                DeleteFileSafe(Path.Combine(Def.PelteriaDataFolderUser, "analysis.discarded.xml"));
            }
            catch (Exception) { };
        }

        /// <summary>
        /// Moves with overwrite. A missing source returns quietly, and failures are swallowed, so
        /// the caller cannot tell whether the move happened.
        /// </summary>
        public static void RenameOverwriteFile(string oldName, string newName)
        {
            try
            {
                if (!File.Exists(oldName))
                    return;
                File.Move(oldName, newName, true);
            }
            catch (Exception) { };
        }

        public static void CopyOverwriteFile(string oldName, string newName)
        {
            try
            {
                if (!File.Exists(oldName))
                    return;
                File.Copy(oldName, newName, true);
            }
            catch (Exception) { };
        }
        /// <summary>
        /// Resetting the attributes to Normal clears read-only first, because File.Delete refuses
        /// read-only files.
        /// </summary>
        public static void DeleteFileSafe(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    // File attributes must be changed, otherwise file will not be deleted.
                    File.SetAttributes(filename, FileAttributes.Normal);
                    File.Delete(filename);

                }
            }
            catch (Exception) { };
        }

        /// <summary>
        /// A marker file that still exists is taken as a sign that the previous session ended
        /// abruptly. When it does, the current thread-status logs are copied aside before this
        /// session overwrites them.
        /// </summary>
        internal bool CheckTerminatedAbruptly()
        {
            var markerFile = Path.Combine(Def.PelteriaDataFolderUser, "pelteria-running.tmp");
            if (File.Exists(markerFile))
            {
                var threadsFile = Path.Combine(Def.PelteriaDataFolderUser, "log-th-status.txt");
                // The copy name is stamped to the minute, so two detections in the same minute
                // overwrite the same copy.
                var copyThreadsFile = Path.Combine(Def.PelteriaDataFolderUser, "log-th-status-abruptly" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt");
                var threadsHostFile = Path.Combine(Def.PelteriaDataFolderUser, "log-host-th-status.txt");
                var copyThreadsHostFile = Path.Combine(Def.PelteriaDataFolderUser, "log-host-th-status-abruptly" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt");
                CopyOverwriteFile(threadsFile, copyThreadsFile);
                CopyOverwriteFile(threadsHostFile, copyThreadsHostFile);
                return true;
                // Do not delete this file. It will be overlapped when the next session is to start
            }
            return false;
        }

        /// <summary>
        /// Parses the timestamp that MarkCurrentSessionRunning wrote. It returns null when the file
        /// is missing or empty or the text cannot be parsed. Exceptions from ReadAllText are not
        /// caught here.
        /// </summary>
        internal DateTime? ReadRunningSessionStartUtc()
        {
            var markerFile = Path.Combine(Def.PelteriaDataFolderUser, "pelteria-running.tmp");
            if (!File.Exists(markerFile)) return null;

            var text = File.ReadAllText(markerFile).Trim();
            if (string.IsNullOrWhiteSpace(text)) return null;

            // Formato "o" -> yyyy-MM-ddTHH:mm:ss.fffffffK (K pode ser Z ou ±hh:mm)
            if (DateTime.TryParseExact(
                    text,
                    "o",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.RoundtripKind,
                    out var utcLike))
            {
                // Sempre normalize para UTC
                return utcLike.ToUniversalTime();
            }

            // Fallbacks: aceitam formatos mais tolerantes
            if (DateTime.TryParse(
                    text,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal,
                    out var inv))
            {
                // The fallbacks try the invariant culture first and then the current culture. Text
                // without an offset is assumed to be local time before it is converted to UTC.
                return inv.ToUniversalTime();
            }

            if (DateTime.TryParse(
                    text,
                    CultureInfo.CurrentCulture,
                    DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal,
                    out var cur))
            {
                return cur.ToUniversalTime();
            }

            // Se chegar aqui, formato inválido/corrompido
            return null;
        }

        internal void MarkCurrentSessionRunning()
        {
            var markerFile = Path.Combine(Def.PelteriaDataFolderUser, "pelteria-running.tmp");
            // The "o" format of a UTC value ends in "Z", so RoundtripKind parses it back as Utc
            // and ToUniversalTime leaves it unchanged.
            File.WriteAllText(markerFile, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Built during type initialization; if the constructor throws, any use of Paths statics
        /// fails with a TypeInitializationException.
        /// </summary>
        public static Paths Def = new Paths();

    }
}

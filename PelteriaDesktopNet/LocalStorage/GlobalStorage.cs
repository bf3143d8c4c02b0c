/*
 * Keeps a SQLite FTS5 table holding the text of the files under the configured folders. StartIndex
 * walks every existing folder on a background task. It indexes each file whose last-write time
 * differs from the stored one, then drops rows whose file is gone or lies outside the folders.
 * StartWatcher follows later changes through FileSystemWatcher events. Indexing, watching and
 * GetDocuments reach the database only through Use, which serialises every access on one lock and
 * opens a new connection each time. The token that StartIndex receives also stops the watchers, so
 * StartIndex is expected to run before StartWatcher.
 */
using Microsoft.Data.Sqlite;
using Pelteria.Diagnostics;
using Pelteria.DocumentParser;
using Pelteria.Util;

namespace Pelteria.LocalStorage
{
    public static class GlobalStorage
    {
        /// <summary>
        /// Shared static instances: this worker, and a token source whose token can be passed to
        /// StartIndex.
        /// </summary>
        public static IndexManagerWorker IndexManagerWorker = new IndexManagerWorker();
        public static CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();
    }

    /// <summary>
    /// Indexes the text of the files in the settings' LocalSearchIndexFolders into a SQLite full-text
    /// database (Paths.DefaultLocalFTSDatabase) and keeps it up to date while the folders change.
    /// </summary>
    public class IndexManagerWorker
    {
        /// <summary>
        /// Guards every database access in Use, so the indexing task and the watcher threads never
        /// touch the database at once.
        /// </summary>
        private readonly object dbLock = new object();
        /// <summary>
        /// Set once the table has been created on this instance, so later calls skip the CREATE.
        /// </summary>
        private bool tableCreated;
        /// <summary>
        /// The live watchers; the list itself is also the lock for changing it.
        /// </summary>
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
        /// <summary>
        /// Set by StartIndex and read by StartWatcher and the watcher handlers. Until StartIndex
        /// runs, it is the default token, which never cancels.
        /// </summary>
        private CancellationToken token;

        /// <summary>
        /// True from the call of StartIndex until the background run ends, whether the run
        /// finished, was stopped or failed.
        /// </summary>
        public bool IsIndexWorking { get; private set; }
        /// <summary>
        /// Raised on the background thread with the run's closing message.
        /// </summary>
        public event Action<string> OnIndexEnded;
        /// <summary>
        /// Raised on the background thread before each file, with the file's index and the file
        /// count: for 4 files the calls are (0,4) through (3,4).
        /// </summary>
        public event Action<int, int> progress;

        /// <summary>
        /// Returns at once; the work runs on the thread pool.
        /// </summary>
        public void StartIndex(CancellationToken cancellationToken)
        {
            token = cancellationToken;
            IsIndexWorking = true;
            Task.Run(() =>
            {
                string message;
                try
                {
                    // The list is built in full first so the count for progress is known. An
                    // exception here, as from a folder that can't be read, ends the whole run in
                    // the catch below.
                    var files = Folders().SelectMany(f => Directory.EnumerateFiles(f, "*", SearchOption.AllDirectories)).ToList();
                    for (int i = 0; i < files.Count && !token.IsCancellationRequested; i++)
                    {
                        progress?.Invoke(i, files.Count);
                        IndexFile(files[i]);
                    }
                    // Runs after a cancelled loop too, so rows of deleted files are still removed.
                    RemoveMissingFiles();
                    message = token.IsCancellationRequested ? "Indexing stopped" : $"Indexed {files.Count} files";
                }
                catch (Exception e)
                {
                    Logger.Log(e, "IndexManagerWorker.StartIndex");
                    message = "Indexing failed: " + e.Message;
                }
                // Cleared before OnIndexEnded is raised, so its handlers already see the worker
                // idle.
                IsIndexWorking = false;
                OnIndexEnded?.Invoke(message);
            });
        }

        /// <summary>
        /// Replaces any previous watchers with one per existing folder, including subfolders. A
        /// rename drops the old path's rows before indexing the new path.
        /// </summary>
        public void StartWatcher()
        {
            lock (watchers)
            {
                watchers.ForEach(w => w.Dispose());
                watchers.Clear();
                foreach (var folder in Folders())
                {
                    var watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = true };
                    watcher.Created += (_, e) => OnFileChanged(e.FullPath);
                    watcher.Changed += (_, e) => OnFileChanged(e.FullPath);
                    watcher.Renamed += (_, e) => { RemoveFile(e.OldFullPath); OnFileChanged(e.FullPath); };
                    watcher.Deleted += (_, e) => RemoveFile(e.FullPath);
                    watcher.EnableRaisingEvents = true;
                    watchers.Add(watcher);
                }
                // When the token that StartIndex last received is cancelled, the watchers are
                // disposed. Each call to StartWatcher adds one more registration.
                token.Register(() => { lock (watchers) { watchers.ForEach(w => w.Dispose()); watchers.Clear(); } });
            }
        }

        /// <summary>The indexed documents: each file's path and text.</summary>
        public List<(string Path, string Content)> GetDocuments()
        {
            var result = new List<(string, string)>();
            // Reads every row into a new list under the lock, so the caller holds no connection.
            Use(connection =>
            {
                using var command = connection.CreateCommand();
                command.CommandText = "SELECT path, content FROM documents";
                using var reader = command.ExecuteReader();
                while (reader.Read())
                    result.Add((reader.GetString(0), reader.GetString(1)));
            });
            return result;
        }

        private static IEnumerable<string> Folders()
        {
            // With no settings the list is empty; folders that don't exist at the time of the call
            // are left out.
            return (GlobalParameters.Config?.LocalSearchIndexFolders ?? new List<string>()).Where(Directory.Exists);
        }

        private void OnFileChanged(string path)
        {
            // After cancellation, change events are ignored.
            if (token.IsCancellationRequested)
                return;
            try
            {
                // the file may still be being written: give it a moment
                Thread.Sleep(200);
                // a folder renamed or moved in: its files
                foreach (var file in Directory.Exists(path) ? Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories) : new[] { path })
                    IndexFile(file);
            }
            catch (Exception e)
            {
                Logger.Log(e, "IndexManagerWorker.OnFileChanged");
            }
        }

        /// <summary>
        /// Skips a file that is gone, and a file whose stored write time (kept as tick-count text)
        /// equals its current one. A new file has no row, so Query gives null, the strings differ,
        /// and the file is indexed.
        /// </summary>
        private void IndexFile(string path)
        {
            var info = new FileInfo(path);
            if (!info.Exists)
                return;
            string modified = info.LastWriteTimeUtc.Ticks.ToString();
            if (Query("SELECT modified FROM documents WHERE path = $path", path) as string == modified)
                return;

            string text;
            try
            {
                // A file the extractor can't read is logged and left out; any older row for it
                // stays.
                text = FileTextExtractor.Default.ExtractText(path);
            }
            catch (Exception e)
            {
                Logger.Log("Not indexed: " + path + ": " + e.Message);
                return;
            }
            // one command under the lock: a file indexed by the watcher and the indexing at once keeps one row
            Execute("DELETE FROM documents WHERE path = $path; INSERT INTO documents (path, modified, content) VALUES ($path, $modified, $content)", path, modified, text);
        }

        /// <summary>
        /// The separator appended to $path limits the second test to paths below it: removing
        /// C:\docs also removes C:\docs\a.txt but not C:\docs2\a.txt.
        /// </summary>
        private void RemoveFile(string path)
        {
            // a folder's path: the files in it go too
            Execute($"DELETE FROM documents WHERE path = $path OR substr(path, 1, length($path) + 1) = $path || '{Path.DirectorySeparatorChar}'", path);
        }

        private void RemoveMissingFiles()
        {
            // Each folder becomes a full path ending in exactly one separator. "C:\docs" and
            // "C:\docs\" both give "C:\docs\", so the prefix test can't match a sibling such as
            // C:\docs2.
            var folders = Folders().Select(f => Path.TrimEndingDirectorySeparator(Path.GetFullPath(f)) + Path.DirectorySeparatorChar).ToList();
            foreach (var path in IndexedPaths())
            {
                // A row goes when its file is gone or no longer lies under a configured folder, as
                // after a folder is taken out of the settings.
                if (!File.Exists(path) || !folders.Any(f => path.StartsWith(f)))
                    RemoveFile(path);
            }
        }

        private List<string> IndexedPaths()
        {
            var result = new List<string>();
            Use(connection =>
            {
                using var command = connection.CreateCommand();
                command.CommandText = "SELECT path FROM documents";
                using var reader = command.ExecuteReader();
                while (reader.Read())
                    result.Add(reader.GetString(0));
            });
            return result;
        }

        private object Query(string sql, params string[] values)
        {
            // ExecuteScalar's value, which is null when no row matched.
            object result = null;
            Use(connection =>
            {
                using var command = Command(connection, sql, values);
                result = command.ExecuteScalar();
            });
            return result;
        }

        private void Execute(string sql, params string[] values)
        {
            Use(connection =>
            {
                using var command = Command(connection, sql, values);
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Binds values by position: the first to $path, the second to $modified, the third to
        /// $content. The SQL must use those names in that order, and more than three values would
        /// throw.
        /// </summary>
        private static SqliteCommand Command(SqliteConnection connection, string sql, string[] values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            string[] names = { "$path", "$modified", "$content" };
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue(names[i], values[i]);
            return command;
        }

        private void Use(Action<SqliteConnection> action)
        {
            lock (dbLock)
            {
                // The folder has to exist before the connection opens the database file inside it.
                Directory.CreateDirectory(Paths.Def.LocalFTSDatabaseFolder);
                using var connection = new SqliteConnection("Data Source=" + Paths.Def.DefaultLocalFTSDatabase);
                connection.Open();
                if (!tableCreated)
                {
                    using var create = connection.CreateCommand();
                    // WAL journal mode is set here. In the FTS5 table only content is searchable;
                    // path and modified are stored but not indexed.
                    create.CommandText = "PRAGMA journal_mode=WAL; CREATE VIRTUAL TABLE IF NOT EXISTS documents USING fts5(path UNINDEXED, modified UNINDEXED, content)";
                    create.ExecuteNonQuery();
                    tableCreated = true;
                }
                action(connection);
            }
        }
    }
}

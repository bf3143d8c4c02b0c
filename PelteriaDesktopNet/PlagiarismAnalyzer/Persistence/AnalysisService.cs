/*
 * Keeps one row per analysis task in SQLite, keyed on the task's id. Save writes the task's fields
 * and its Analysis serialised as JSON. List reads the fields back without that JSON. Both go
 * through Use, which serialises access on one lock, opens a new connection per call and creates
 * the table on first use.
 */
using Microsoft.Data.Sqlite;
using System.Text.Json;

namespace Pelteria.PlagiarismAnalyzer.Persistence
{
    /// <summary>Stores the finished analyses in SQLite (Paths.DefaultLocalAnalysisDatabase).</summary>
    public class AnalysisService
    {
        /// <summary>
        /// Serialises every database access made through this instance.
        /// </summary>
        private readonly object dbLock = new object();
        /// <summary>
        /// Set once the table has been created on this instance, so later calls skip the CREATE.
        /// </summary>
        private bool tableCreated;

        public void Save(AnalysisTask task)
        {
            Use(connection =>
            {
                using var command = connection.CreateCommand();
                // INSERT OR REPLACE on the uuid key, so saving a task again overwrites its row.
                command.CommandText = "INSERT OR REPLACE INTO analyses (uuid, file_full_path, original_file_name, status, start_time, end_time, analysis) " +
                                      "VALUES ($uuid, $path, $name, $status, $start, $end, $analysis)";
                command.Parameters.AddWithValue("$uuid", task.Uuid.ToString());
                // Null strings and times are stored as SQL NULL.
                command.Parameters.AddWithValue("$path", (object)task.FileFullPath ?? DBNull.Value);
                command.Parameters.AddWithValue("$name", (object)task.OriginalFileNameOnly ?? DBNull.Value);
                command.Parameters.AddWithValue("$status", (int)task.Status);
                command.Parameters.AddWithValue("$start", (object)task.StartTime ?? DBNull.Value);
                command.Parameters.AddWithValue("$end", (object)task.EndTime ?? DBNull.Value);
                // The Analysis, with its settings, result and step statuses, is stored as one JSON
                // text.
                command.Parameters.AddWithValue("$analysis", JsonSerializer.Serialize(task.Analysis));
                command.ExecuteNonQuery();
            });
        }

        public List<AnalysisTask> List()
        {
            var result = new List<AnalysisTask>();
            Use(connection =>
            {
                using var command = connection.CreateCommand();
                // The analysis column is not read, so the listed tasks have a null Analysis. Rows
                // without a start time come first, since SQLite sorts NULL lowest.
                command.CommandText = "SELECT uuid, file_full_path, original_file_name, status, start_time, end_time FROM analyses ORDER BY start_time";
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    result.Add(new AnalysisTask()
                    {
                        Uuid = Guid.Parse(reader.GetString(0)),
                        FileFullPath = reader.IsDBNull(1) ? null : reader.GetString(1),
                        OriginalFileNameOnly = reader.IsDBNull(2) ? null : reader.GetString(2),
                        Status = (AnalysisExecutionStatus)reader.GetInt32(3),
                        StartTime = reader.IsDBNull(4) ? null : reader.GetDateTime(4),
                        EndTime = reader.IsDBNull(5) ? null : reader.GetDateTime(5)
                    });
                }
            });
            return result;
        }

        private void Use(Action<SqliteConnection> action)
        {
            lock (dbLock)
            {
                // The database file is opened fresh on each call.
                using var connection = new SqliteConnection("Data Source=" + Paths.Def.DefaultLocalAnalysisDatabase);
                connection.Open();
                if (!tableCreated)
                {
                    using var create = connection.CreateCommand();
                    create.CommandText = "CREATE TABLE IF NOT EXISTS analyses (uuid TEXT PRIMARY KEY, file_full_path TEXT, original_file_name TEXT, " +
                                         "status INTEGER, start_time TEXT, end_time TEXT, analysis TEXT)";
                    create.ExecuteNonQuery();
                    tableCreated = true;
                }
                action(connection);
            }
        }
    }
}

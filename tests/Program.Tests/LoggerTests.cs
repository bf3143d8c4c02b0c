/*
 * Swaps the process-wide Logger.Default for a file-backed logger, then checks the level-tagged
 * lines that the static helpers write to that file. The previous default is put back in a finally
 * block, so the replacement never outlives the test.
 */
using Pelteria.Diagnostics;
using Xunit;

namespace Program.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LevelHelpers_WriteTheirLevelAndDebugStaysUnderTheMinimum()
        {
            var file = Path.GetTempFileName();
            var common = Logger.Default;
            Logger.Default = new LoggerInProcess(file);
            try
            {
                Logger.Error("disk", "full");
                Logger.Warn("proxy slow");
                Logger.Dbg("debug detail");
            }
            finally
            {
                Logger.Default = common;
            }

            var log = File.ReadAllText(file);
            Assert.Contains("[E]  disk|full", log);
            Assert.Contains("[W]  proxy slow", log);
            Assert.DoesNotContain("debug detail", log);
        }

        [Fact]
        public void MultiProcessLogger_WritesToTheFileNamed()
        {
            new LoggerMultiProcess(Path.GetTempFileName()).Log("to the named file", LogLevel.Info, "log-named.txt");

            // The entry is looked for under PelteriaDataFolderUser, by the name given to Log, not
            // in the file passed to the constructor.
            Assert.Contains("to the named file", File.ReadAllText(Path.Combine(Pelteria.Paths.Def.PelteriaDataFolderUser, "log-named.txt")));
        }
    }
}

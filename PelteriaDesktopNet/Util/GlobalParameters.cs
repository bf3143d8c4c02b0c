/*
 * Holds the settings and flags shared across the program as static state, and saves the settings
 * as XML under a lock so that concurrent saves never overlap.
 */
using Pelteria.Settings;
using System.Xml.Serialization;

namespace Pelteria.Util
{
    public static class GlobalParameters
    {
        private static readonly object saveLock = new object();

        public static SettingsUser Config { get; set; }
        public static bool IsExitingApplication { get; set; }
        public static bool ExperimentalDB { get; set; }

        /// <summary>Writes the settings to data.xml.</summary>
        public static void SaveData(bool forceWrite)
        {
            lock (saveLock)
            {
                // Without forceWrite a save only creates a missing file; an existing one is left
                // untouched.
                if (!forceWrite && File.Exists(Paths.Def.DataFileName))
                    return;
                Directory.CreateDirectory(Paths.Def.PelteriaDataFolderUser);
                using var stream = File.Create(Paths.Def.DataFileName);
                new XmlSerializer(typeof(SettingsUser)).Serialize(stream, Config);
            }
        }
    }
}

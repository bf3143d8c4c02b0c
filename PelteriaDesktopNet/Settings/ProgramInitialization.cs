/*
 * Fills GlobalParameters.Config at start-up: first with a fresh SettingsUser, then, if the data
 * file exists, with the settings deserialized from it. A read or parse failure is logged through
 * the given logger and leaves the defaults in place.
 */
using Pelteria.Util;
using System.Xml.Serialization;

namespace Pelteria.Settings
{
    public static class ProgramInitialization
    {
        /// <summary>Loads the settings from data.xml, or their defaults where it is missing or unreadable.</summary>
        public static bool InitSettings(Action<string> logger, string appName, string[] args)
        {
            // Set before the try, so a failed read leaves the defaults rather than an unset
            // Config.
            GlobalParameters.Config = new SettingsUser();
            try
            {
                if (File.Exists(Paths.Def.DataFileName))
                {
                    using var stream = File.OpenRead(Paths.Def.DataFileName);
                    GlobalParameters.Config = (SettingsUser)new XmlSerializer(typeof(SettingsUser)).Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                logger(appName + ": the settings in " + Paths.Def.DataFileName + " could not be read, the defaults are used: " + e.Message);
            }
            return true;
        }
    }
}

/*
 * Reads and replaces the settings held in GlobalParameters.Config, and writes each change to the
 * data file at once with a forced save.
 */
using Pelteria.Util;

namespace Pelteria.Settings
{
    public class SettingsService
    {
        public SettingsUser GetCurrent()
        {
            return GlobalParameters.Config;
        }

        public void Save(SettingsUser settingsUser)
        {
            GlobalParameters.Config = settingsUser;
            GlobalParameters.SaveData(forceWrite: true);
        }

        public void SetLanguage(string language)
        {
            GlobalParameters.Config.Language = language;
            GlobalParameters.SaveData(forceWrite: true);
        }
    }
}

/*
 * Carries three analysis options, each off unless the caller sets it.
 */
namespace Pelteria.NetCore.Dto
{
    public class AnalysisSettingsDto
    {
        public bool SearchLocalFolders { get; set; } = false;

        public bool SearchInternet { get; set; } = false;

        public bool EnableAIDetection { get; set; } = false;
    }
}

/*
 * XmlSerializer writes and reads these properties; it keeps the initializers' values for any
 * element the file lacks, and when there is no file at all.
 */
using Pelteria.NetCore.Dto;

namespace Pelteria.Settings
{
    /// <summary>The user's settings, kept in data.xml; the analysis sources are the three flags of AnalysisSettingsDto.</summary>
    public class SettingsUser : AnalysisSettingsDto
    {
        public string Language { get; set; } = "en";
        public bool EnableDebugMode { get; set; }
        public bool AutoupdateProxyList { get; set; }
        public bool IncorporarReferenciasNoTexto { get; set; }
        public List<string> LocalSearchIndexFolders { get; set; } = new List<string>();
        public List<string> ProxyListUrls { get; set; } = new List<string>();
        public string SerialKey { get; set; }
        public string LicenseServerUrl { get; set; } = "http://localhost:58410/license";
        public string AIDetectionServiceUrl { get; set; } = "http://localhost:58410/ai-detection";
    }
}

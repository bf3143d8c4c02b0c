using Pelteria.Diagnostics;
using System.Xml.Linq;

namespace Pelteria.PlagiarismAnalyzer.SearchEngines
{
    /// <summary>A web search engine: the URL of a query ({query} stands for the words) and the pattern of its result links.</summary>
    public class SearchEngine
    {
        public string Name { get; set; }
        public string UrlTemplate { get; set; }
        public string ResultLinkPattern { get; set; }
    }

    public static class SEManager
    {
        /// <summary>
        /// Empty until LoadEnginesLibraries runs; it is replaced as a whole, never changed in
        /// place.
        /// </summary>
        public static List<SearchEngine> Engines { get; private set; } = new List<SearchEngine>();

        /// <summary>Reads the search engines from engines.xml: the user's data folder first, then the installation folder.</summary>
        public static void LoadEnginesLibraries()
        {
            // The data-folder file wins whenever it exists; if it cannot be read the list stays
            // empty rather than falling back to the installation file.
            string file = File.Exists(Paths.Def.SearchEnginesConfigurationAppDataFile)
                ? Paths.Def.SearchEnginesConfigurationAppDataFile
                : Paths.Def.SearchEnginesConfigurationInstallationFile;
            try
            {
                // Only engine elements directly under the root are read; a missing attribute
                // leaves its property null.
                Engines = XDocument.Load(file).Root.Elements("engine").Select(e => new SearchEngine()
                {
                    Name = (string)e.Attribute("name"),
                    UrlTemplate = (string)e.Attribute("url"),
                    ResultLinkPattern = (string)e.Attribute("resultLinkPattern")
                }).ToList();
            }
            catch (Exception e)
            {
                Logger.Log(e, "LoadEnginesLibraries " + file);
                Engines = new List<SearchEngine>();
            }
            // Warning when no engine loaded; with Info as minimum level a Warning counts in
            // GetGlobalSystemStatus.
            SystemStatus.SetStatus(StatusItem.SearchEngines, Engines.Count > 0 ? StatusLevel.Info : StatusLevel.Warning,
                $"{Engines.Count} search engines loaded", StatusLevel.Info);
        }
    }
}

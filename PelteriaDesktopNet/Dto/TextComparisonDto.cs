using Pelteria.PlagiarismAnalyzer;

namespace Pelteria.Dto
{
    /// <summary>The current analysis' text compared with one page: the share of its word pairs on the page and the passages they share.</summary>
    public class TextComparisonDto
    {
        public string Url { get; set; }
        public double Percent { get; set; }
        /// <summary>
        /// The passages the current text shares with the page at Url.
        /// </summary>
        public List<AnalysisPassage> Passages { get; set; }
    }
}

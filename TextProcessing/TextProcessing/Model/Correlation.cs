/*
 * Pairs a span of the document's text, by start and end position, with a span of found text and
 * its match level.
 */
namespace TellaRix.TextProcessing.Model
{
    public class Correlation
    {
        public enum CorrelationLevel
        {
            Hard_DirectComparison
        }

        public int id { get; set; }
        public int DocTextPosStart { get; set; }
        public int DocTextPosEnd { get; set; }
        public int FoundTextPosStart { get; set; }
        public int FoundTextPosEnd { get; set; }
        public CorrelationLevel Level { get; set; }
    }
}

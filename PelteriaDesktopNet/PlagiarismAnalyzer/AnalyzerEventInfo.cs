/*
 * Carries one event of a running analysis: its kind, the task and a text payload.
 */
namespace Pelteria.PlagiarismAnalyzer
{
    /// <summary>What a running analysis reports to its caller.</summary>
    public class AnalyzerEventInfo
    {
        public enum EventType
        {
            None,
            AnalysisAdded,
            AnalysisUpdated,
            WebProgress,
            LocalProgress,
            AIProgress,
            EstimatedRemainingTime,
            TooltipMessageUpdate,
            StatusMessageUpdate,
            InterruptionMessageUpdate,
            LogAnalysisInformation
        }

        public AnalysisTask AnalysisTask { get; set; }
        /// <summary>
        /// For the progress kinds, a whole percentage as text, from "0" to "100"; empty on the
        /// final AnalysisUpdated.
        /// </summary>
        public string Data { get; set; }
        public EventType InfoType { get; set; }
    }
}

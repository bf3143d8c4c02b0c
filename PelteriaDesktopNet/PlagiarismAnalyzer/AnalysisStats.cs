/*
 * Tracks, per analysis, the status of each step the analyzer can run.
 */
namespace Pelteria.PlagiarismAnalyzer
{
    /// <summary>The steps of an analysis and how far each went.</summary>
    public class AnalysisStats
    {
        public enum AnalysisSteps
        {
            CompareLocalDocuments,
            SearchWeb,
            AIDetection
        }

        public enum AnalysisStepsStatus
        {
            NotStarted,
            Running,
            Completed,
            Failed
        }

        /// <summary>
        /// Every defined step starts as NotStarted, so the indexer never lacks a key.
        /// </summary>
        public Dictionary<AnalysisSteps, AnalysisStepsStatus> StepsStatus { get; set; } =
            Enum.GetValues<AnalysisSteps>().ToDictionary(s => s, _ => AnalysisStepsStatus.NotStarted);

        /// <summary>
        /// True only for Completed; Failed, Running and NotStarted all give false.
        /// </summary>
        public bool GetWebSearchCompleted()
        {
            return StepsStatus[AnalysisSteps.SearchWeb] == AnalysisStepsStatus.Completed;
        }
    }
}

/*
 * Holds one analysis' result for display: its id and execution status, the suspicion percentage,
 * the report threshold, the AI-detection status and probability, and its sources; every numeric
 * and status field except AnalysisStatus may be null.
 */
using Pelteria.PlagiarismAnalyzer;
using Pelteria.PlagiarismAnalyzer.Services;

namespace Pelteria.Dto
{
    /// <summary>An analysis' result as the page shows it.</summary>
    public class AnalysisResultDto
    {
        public string AnalysisUuid { get; set; }
        public AnalysisExecutionStatus AnalysisStatus { get; set; }
        public double? SuspicionsPercent { get; set; }
        public int? MinOccurrencesToIncludeInReport { get; set; }
        public AIDetectionService.AIDetectionStatusEnum? AIDetectionStatus { get; set; }
        public double? AIProbability { get; set; }
        public List<AnalysisSource> Sources { get; set; }
    }
}

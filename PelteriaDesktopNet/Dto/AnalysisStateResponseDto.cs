/*
 * Pairs an analysis' id with its execution status.
 */
using Pelteria.PlagiarismAnalyzer;

namespace Pelteria.Dto
{
    public class AnalysisStateResponseDto
    {
        public string AnalysisUuid { get; set; }
        public AnalysisExecutionStatus AnalysisStatus { get; set; }
    }
}

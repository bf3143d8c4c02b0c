using Pelteria.NetCore.Dto;

namespace Pelteria.PlagiarismAnalyzer
{
    public enum AnalysisExecutionStatus
    {
        NA,
        NotStarted,
        Idle,
        Running,
        Aborting,
        Stopped
    }

    /// <summary>A text to analyse and, once it ran, its analysis.</summary>
    public class AnalysisTask
    {
        public Guid Uuid { get; set; } = Guid.NewGuid();
        public string Content { get; set; }
        public string FileFullPath { get; set; }
        public string OriginalFileNameOnly { get; set; }
        public AnalysisExecutionStatus Status { get; set; } = AnalysisExecutionStatus.NotStarted;
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public Analysis Analysis { get; set; }

        public static AnalysisTask OfText(string text)
        {
            return new AnalysisTask() { Content = text };
        }
    }

    public class Analysis
    {
        public double? SuspicionsPercent { get; set; }
        public AnalysisResult Result { get; set; }
        public AnalysisSettingsDto Config { get; set; }
        public AnalysisStats Stats { get; set; } = new AnalysisStats();
    }

    public class AnalysisResult
    {
        public Services.AIDetectionService.AIDetectionStatusEnum AIDetectionStatus { get; set; }

        public string GenerateHtmlReport()
        {
            throw new NotImplementedException("issue 8");
        }
    }
}

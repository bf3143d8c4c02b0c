using Pelteria.Dto;
using Pelteria.Util;

namespace Pelteria.PlagiarismAnalyzer
{
    /// <summary>Runs analyses in the background and keeps their results.</summary>
    public class AnalyzerService
    {
        public bool IsRunning { get; private set; }

        public AbortHandler Abort { get; private set; } = new AbortHandler();

        public void StartRunAnalysisTaskList(List<AnalysisTask> tasks, Action<AnalyzerEventInfo> callback)
        {
            throw new NotImplementedException("issue 8");
        }

        public TextComparisonDto CompareWith(AnalysisTask task, string url)
        {
            throw new NotImplementedException("issue 8");
        }

        public void UpdateResultInclusion(AnalysisTask task, string url, bool mustInclude)
        {
            throw new NotImplementedException("issue 8");
        }

        public void UpdateConfig(AnalysisTask task, int? minOccurrencesToIncludeInReport)
        {
            throw new NotImplementedException("issue 8");
        }

        public AnalysisResultDto GetResultWebVersion(AnalysisTask task)
        {
            throw new NotImplementedException("issue 8");
        }

        public AnalysisResult GetResultDesktopVersion(AnalysisTask task)
        {
            throw new NotImplementedException("issue 8");
        }
    }
}

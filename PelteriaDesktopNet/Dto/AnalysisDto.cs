/*
 * Turns an AnalysisTask and its optional Analysis into a flat snapshot of path, name, status,
 * times, suspicion percent and completion flags for each feature. The completion flags have
 * private setters, and only From sets them. Each flag stays null when the task has no Analysis or
 * when that feature is off in the Analysis config. So a caller can tell a feature that does not
 * apply (null) from one that is enabled but not finished (false).
 */
using Pelteria.PlagiarismAnalyzer;
using Pelteria.PlagiarismAnalyzer.Services;
using System;

namespace Pelteria.Dto
{
    public class AnalysisDto
    {
        public string Uuid { get; set; }
        public string FileFullPath { get; set; }
        public string OriginalFileNameOnly { get; set; }
        /// <summary>
        /// From never fills the three progress values, so they stay null in its output.
        /// </summary>
        public int? ProgressWeb { get; set; }
        public int? ProgressLocal { get; set; }
        public int? ProgressAI { get; set; }
        public double? PerSuspicious { get; set; }
        public AnalysisExecutionStatus AnalysisStatus { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public bool HasResult { get; private set; }
        public bool? WebSearchCompleted { get; private set; }
        public bool? LocalSearchCompleted { get; private set; }
        public bool? AICompleted { get; private set; }

        public static AnalysisDto From(AnalysisTask analysisTask)
        {
            var t = new AnalysisDto()
            {
                FileFullPath = analysisTask.FileFullPath,
                OriginalFileNameOnly = analysisTask.OriginalFileNameOnly,
                Uuid = analysisTask.Uuid.ToString(),
                PerSuspicious = analysisTask.Analysis?.SuspicionsPercent,
                AnalysisStatus = analysisTask?.Status ?? AnalysisExecutionStatus.NotStarted,
                StartTime = analysisTask.StartTime,
                EndTime = analysisTask.EndTime,
                HasResult = analysisTask.Analysis?.Result != null,
            };
            if (analysisTask.Analysis != null)
            {
                if (analysisTask.Analysis.Config.SearchInternet)
                {
                    t.WebSearchCompleted = analysisTask.Analysis?.Stats.GetWebSearchCompleted();
                }
                if (analysisTask.Analysis.Config.EnableAIDetection)
                {
                    // True only for the successful-response status; any other detection status, or
                    // no Result yet, gives false.
                    t.AICompleted = analysisTask.Analysis?.Result?.AIDetectionStatus == AIDetectionService.AIDetectionStatusEnum.RespondsSuccessfully;
                }
                if (analysisTask.Analysis.Config.SearchLocalFolders)
                {
                    // True only when the local-document comparison step is marked Completed in the
                    // stats.
                    t.LocalSearchCompleted = analysisTask.Analysis?.Stats.StepsStatus[AnalysisStats.AnalysisSteps.CompareLocalDocuments] == AnalysisStats.AnalysisStepsStatus.Completed;
                }
            }
            return t;
        }
    }
}

/*
 * Holds the polled program state as settable fields, plus a concurrent queue of change events
 * capped at MaxChangeEvents; StateChangeDto flattens an AnalyzerEventInfo into its task id, event
 * type and data.
 */
using Pelteria.PlagiarismAnalyzer;
using System.Collections.Concurrent;

namespace Pelteria.Dto
{
    /// <summary>The state of the program as the page polls it: the analysis, its progress and messages, the last changes.</summary>
    public class PelteriaStateDto
    {
        private const int MaxChangeEvents = 100;

        public AnalysisExecutionStatus AnalysisStatus { get; set; }
        public int? ProgressWeb { get; set; }
        public int? ProgressLocal { get; set; }
        public int? ProgressAI { get; set; }
        public int? EstimatedRemainingTime { get; set; }
        public string TooltipMessage { get; set; }
        public string StatusMessage { get; set; }
        public string InterruptionMessage { get; set; }
        public bool IsBackendWorking { get; set; }
        public ConcurrentQueue<StateChangeDto> ChangeEvents { get; } = new ConcurrentQueue<StateChangeDto>();

        public void EnqueueChangeEvent(StateChangeDto change)
        {
            ChangeEvents.Enqueue(change);
            // After each enqueue, the oldest events are dropped until at most 100 remain; for
            // example, the 101st enqueue removes the first event. If the queue is emptied
            // meanwhile, a false TryDequeue ends the loop.
            while (ChangeEvents.Count > MaxChangeEvents && ChangeEvents.TryDequeue(out _))
            {
            }
        }
    }

    public class StateChangeDto
    {
        public string AnalysisUuid { get; set; }
        public AnalyzerEventInfo.EventType InfoType { get; set; }
        public string Data { get; set; }

        public static StateChangeDto Of(AnalyzerEventInfo info)
        {
            return new StateChangeDto()
            {
                AnalysisUuid = info.AnalysisTask?.Uuid.ToString(),
                InfoType = info.InfoType,
                Data = info.Data
            };
        }
    }
}

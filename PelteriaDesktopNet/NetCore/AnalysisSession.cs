/*
 * Keeps one session's in-memory queue of analysis tasks and hands tasks to an AnalyzerService to
 * run. The analyzer's events are mirrored into a single mutable PelteriaStateDto, which
 * GetCurrentState returns. Each event passes through AnalyzerEventCallback, which enqueues a
 * change event, updates progress or messages, and recomputes Running or Stopped from the analyzer.
 * Queue edits and single runs throw while the analyzer is running. Construction starts the folder
 * indexer, whose handlers write into the same state object; the folder methods save the folder
 * list and then restart indexing.
 */
using TellaRix;
using Pelteria.Dto;
using Pelteria.LocalStorage;
using Pelteria.PlagiarismAnalyzer;
using Pelteria.PlagiarismAnalyzer.Persistence;
using Pelteria.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pelteria.NetCore
{
    internal class AnalysisSession
    {
        /// <summary>
        /// This is the session's only state instance: callbacks and indexer handlers change it in
        /// place, and GetCurrentState returns that same object.
        /// </summary>
        private PelteriaStateDto CurrentState;

        /// <summary>
        /// Resolved through the service locator and used only by ListDB to read stored analyses.
        /// </summary>
        readonly AnalysisService analysisService = TellaRix.ServiceLocator.Default.Get<AnalysisService>();

        readonly AnalyzerService analyzerDBService;
        /// <summary>
        /// Every lookup by Uuid searches this list; analyses read by ListDB are not added to it.
        /// </summary>
        List<AnalysisTask> analysisTasksToRun = new List<AnalysisTask>();
        /// <summary>
        /// Last request given to StartAnalysisAsync; CompareWith rebuilds a task from its Content
        /// when passed Guid.Empty.
        /// </summary>
        StartAnalysisRequestDto CurrentStartedAnalysis;
        /// <summary>
        /// Keeps later restarts from attaching the indexer handlers a second time.
        /// </summary>
        bool indexEventsSubscribed;
        /// <summary>
        /// CurrentState must exist before RestartIndexing, whose handlers write into it;
        /// RestartIndexing logs and swallows its own exceptions.
        /// </summary>
        public AnalysisSession()
        {
            CurrentState = new PelteriaStateDto()
            {
                AnalysisStatus = AnalysisExecutionStatus.Idle
            };
            analyzerDBService = new AnalyzerService();
            RestartIndexing();
        }
        /// <summary>
        /// Appends the new task to the queue but runs only that task; progress then arrives through
        /// AnalyzerEventCallback.
        /// </summary>
        internal AnalysisTask StartAnalysisAsync(StartAnalysisRequestDto startAnalysisDto)
        {
            var analysisTask = AnalysisTask.OfText(startAnalysisDto.Content);
            analysisTask.FileFullPath = startAnalysisDto.FilePath;
            CurrentStartedAnalysis = startAnalysisDto;
            analysisTasksToRun.Add(analysisTask);
            analyzerDBService.StartRunAnalysisTaskList(new List<AnalysisTask>() { analysisTask }, AnalyzerEventCallback);
            return analysisTask;
        }
        internal bool StartAllAnalyzesAsync()
        {
            // An empty queue returns false without calling the analyzer.
            if (analysisTasksToRun.Count == 0)
            {
                return false;
            }
            analyzerDBService.StartRunAnalysisTaskList(analysisTasksToRun, AnalyzerEventCallback);
            return true;
        }
        internal AnalysisTask StartSingleAnalysis(Guid analysisUuid)
        {
            // First throws InvalidOperationException when no queued task has this Uuid, and this
            // happens before the running check.
            var analysisTask = analysisTasksToRun.First(f => f.Uuid == analysisUuid);
            if (analyzerDBService.IsRunning)
            {
                throw new ApplicationException(GlobalResources.AnalysisIsRunning);
            }
            analyzerDBService.StartRunAnalysisTaskList(new List<AnalysisTask>() { analysisTask }, AnalyzerEventCallback);
            return analysisTask;
        }
        internal AnalysisDto AddAnalysisToList(StartAnalysisRequestDto startAnalysisDto)
        {
            if (analyzerDBService.IsRunning)
            {
                throw new ApplicationException(GlobalResources.AnalysisIsRunning);
            }
            var analysisTask = AnalysisTask.OfText(startAnalysisDto.Content);
            if (string.IsNullOrEmpty(startAnalysisDto.FilePath))
            {
                // Without a file path, the shown path is the first 100 characters of the text plus
                // "...": a 250-character text gives 100 characters plus "...", and a 40-character
                // text gives all 40 plus "...".
                analysisTask.FileFullPath = startAnalysisDto.Content.Substring(0, Math.Min(startAnalysisDto.Content.Length, 100)) + "...";
            }
            else
            {
                analysisTask.FileFullPath = startAnalysisDto.FilePath;
            }
            // Idle marks the task as queued but not started.
            analysisTask.Status = AnalysisExecutionStatus.Idle;
            analysisTasksToRun.Add(analysisTask);
            // Goes through the same callback as analyzer events so the addition reaches the change
            // queue; AnalysisAdded falls to the default branch, so the empty Data is never parsed.
            AnalyzerEventCallback(new AnalyzerEventInfo()
            {
                AnalysisTask = analysisTask,
                Data = "",
                InfoType = AnalyzerEventInfo.EventType.AnalysisAdded
            });
            return AnalysisDto.From(analysisTask);
        }
        internal void RemoveAnalysisFromList(Guid analysisUuid)
        {
            if (analyzerDBService.IsRunning)
            {
                throw new ApplicationException(GlobalResources.AnalysisIsRunning);
            }
            // Removes every task with that Uuid; an unknown Uuid changes nothing.
            analysisTasksToRun.RemoveAll(a => a.Uuid == analysisUuid);
        }

        public void AnalyzerEventCallback(AnalyzerEventInfo analyzerEventInfo)
        {
            CurrentState.EnqueueChangeEvent(StateChangeDto.Of(analyzerEventInfo));
            switch (analyzerEventInfo.InfoType)
            {
                case AnalyzerEventInfo.EventType.WebProgress:
                    {
                        // Progress Data must be an integer string: "42" sets 42, and any other
                        // text makes int.Parse throw FormatException.
                        CurrentState.ProgressWeb = int.Parse(analyzerEventInfo.Data);
                    }
                    break;
                case AnalyzerEventInfo.EventType.LocalProgress:
                    {
                        CurrentState.ProgressLocal = int.Parse(analyzerEventInfo.Data);
                    }
                    break;
                case AnalyzerEventInfo.EventType.AIProgress:
                    CurrentState.ProgressAI = int.Parse(analyzerEventInfo.Data);
                    break;
                case AnalyzerEventInfo.EventType.EstimatedRemainingTime:
                    {
                        CurrentState.EstimatedRemainingTime = int.Parse(analyzerEventInfo.Data);
                    }
                    break;
                case AnalyzerEventInfo.EventType.TooltipMessageUpdate:
                    CurrentState.TooltipMessage = analyzerEventInfo.Data;
                    break;
                case AnalyzerEventInfo.EventType.LogAnalysisInformation:
                // Log and status events both overwrite StatusMessage, so the latest one wins.
                case AnalyzerEventInfo.EventType.StatusMessageUpdate:
                    CurrentState.StatusMessage = analyzerEventInfo.Data;
                    break;
                case AnalyzerEventInfo.EventType.InterruptionMessageUpdate:
                    CurrentState.InterruptionMessage = analyzerEventInfo.Data;
                    break;
                case AnalyzerEventInfo.EventType.AnalysisUpdated:
                    {
                        // An updated analysis resets all three progress values to null.
                        CurrentState.ProgressAI = null;
                        CurrentState.ProgressWeb = null;
                        CurrentState.ProgressLocal = null;
                    }
                    break;
                case AnalyzerEventInfo.EventType.None:
                default:
                    break;
            }
            // Recomputed after every event, which also replaces an Aborting status set earlier by
            // Abort or GetCurrentState.
            CurrentState.AnalysisStatus = analyzerDBService.IsRunning ? AnalysisExecutionStatus.Running : AnalysisExecutionStatus.Stopped;
        }
        public PelteriaStateDto GetCurrentState()
        {
            // While an abort is pending, the returned state shows Aborting and the cancel message;
            // both are written into CurrentState.
            if (analyzerDBService.IsRunning && analyzerDBService.Abort.IsAborting)
            {
                CurrentState.AnalysisStatus = AnalysisExecutionStatus.Aborting;
                CurrentState.StatusMessage = GlobalResources.CancelingWait;
            }
            return CurrentState;
        }
        public AnalysisTask GetAnalysisTask(Guid analysisUuid)
        {
            var task = analysisTasksToRun.FirstOrDefault(f => f.Uuid == analysisUuid);
            if (task == null)
            {
                // Unlike the FirstOrDefault lookups elsewhere, a missing Uuid throws here.
                throw new ApplicationException("Analysis not found");
            }
            return task;
        }
        internal TextComparisonDto CompareWith(Guid analysisUuid, string url)
        {
            // With Guid.Empty and an earlier StartAnalysisAsync, a new task is built from that
            // request's text; otherwise an unknown Uuid throws through GetAnalysisTask.
            var task = analysisUuid == Guid.Empty && CurrentStartedAnalysis != null ? AnalysisTask.OfText(CurrentStartedAnalysis.Content) : GetAnalysisTask(analysisUuid);
            return analyzerDBService.CompareWith(task, url);
        }

        internal void UpdateResultInclusion(ResultUpdateInfoDto resultUpdateInfo)
        {
            if (!resultUpdateInfo.AnalysisUuid.HasValue)
            {
                throw new ApplicationException("Analysis uuid is null");
            }
            var task = GetAnalysisTask(resultUpdateInfo.AnalysisUuid.Value);
            // Only the dictionary's values are used; its keys are ignored.
            foreach (var reference in resultUpdateInfo.ReferencesToUpdate.Values)
            {
                analyzerDBService.UpdateResultInclusion(task, reference.Url, reference.MustInclude);
            }
            // Runs after all inclusion updates; a null minimum is passed through unchanged.
            analyzerDBService.UpdateConfig(task, resultUpdateInfo.MinOccurrencesToIncludeInReport);
        }

        internal void Abort()
        {
            // The status shows Aborting before the analyzer receives the abort request.
            CurrentState.AnalysisStatus = AnalysisExecutionStatus.Aborting;
            analyzerDBService.Abort.Abort(null);
        }

        internal AnalysisResultDto GetAnalysisResult(Guid uuid)
        {
            var analysisTask = analysisTasksToRun.FirstOrDefault(t => t.Uuid == uuid);
            return analyzerDBService.GetResultWebVersion(analysisTask);
        }
        internal string? GetAnalysisResultHtmlLegacy(Guid analysisUuid, bool? includeUrlsAtTheEndOfParagraphs)
        {
            if (includeUrlsAtTheEndOfParagraphs.HasValue)
            {
                // Writes a global config value, so later reports are affected as well.
                GlobalParameters.Config.IncorporarReferenciasNoTexto = includeUrlsAtTheEndOfParagraphs.Value;
            }
            var analysisTask = analysisTasksToRun.FirstOrDefault(t => t.Uuid == analysisUuid);

            var result = analyzerDBService.GetResultDesktopVersion(analysisTask);
            // Null when the analyzer returns no result.
            return result?.GenerateHtmlReport();
        }
        public void RestartIndexing()
        {
            try
            {
                // Cancels the current token and waits in 100 ms steps until the indexer stops; the
                // caller is blocked meanwhile.
                using (var mr = new ManualResetEvent(false))
                {
                    while (GlobalStorage.IndexManagerWorker.IsIndexWorking)
                    {
                        GlobalStorage.CancellationTokenSource.Cancel();
                        mr.WaitOne(100);
                    }
                }
                // once: a restart keeps the handlers that are there
                if (!indexEventsSubscribed)
                {
                    indexEventsSubscribed = true;
                    GlobalStorage.IndexManagerWorker.OnIndexEnded += (data) =>
                    {
                        CurrentState.StatusMessage = data;
                        CurrentState.IsBackendWorking = false;
                    };
                    GlobalStorage.IndexManagerWorker.progress += (v, max) =>
                    {
                        // A zero total would divide by zero, so that report is skipped.
                        if (max == 0)
                        {
                            return;
                        }
                        // Gives current, total and percent rounded to two decimals: v=3, max=8
                        // yields 37.5.
                        CurrentState.StatusMessage = string.Format(GlobalResources.IndexingFile, v, max, Math.Round((double)v / max * 100, 2));
                    };
                }

                // The old source was cancelled above, so a fresh one must be in place before
                // StartIndex.
                GlobalStorage.CancellationTokenSource = AppLifetime.CreateLinkedTokenSource();
                GlobalStorage.IndexManagerWorker.StartIndex(GlobalStorage.CancellationTokenSource.Token);
                GlobalStorage.IndexManagerWorker.StartWatcher();
                // Reads the indexer's state right after start; the OnIndexEnded handler later sets
                // this to false.
                CurrentState.IsBackendWorking = GlobalStorage.IndexManagerWorker.IsIndexWorking;
            }
            catch (Exception ex)
            {
                Pelteria.Diagnostics.Logger.Log(ex, "StartIndexing");
            }

        }
        internal AnalysisDto GetAnalysis(Guid uuid)
        {
            var analysisTask = analysisTasksToRun.FirstOrDefault(f => f.Uuid == uuid);
            if (analysisTask != null)
            {
                return AnalysisDto.From(analysisTask);
            }
            // Unlike GetAnalysisTask, an unknown Uuid returns null here.
            return null;
        }

        internal List<AnalysisDto> AnalysisList()
        {
            return analysisTasksToRun.Select(s => AnalysisDto.From(s)).ToList();
        }
        internal List<AnalysisDto> ListDB(bool activeOnly)
        {
            // Reads stored analyses instead of the queue; activeOnly keeps only Running ones, and
            // the progress, suspicion and completion fields stay unset.
            return analysisService.List().Where(s => !activeOnly || s.Status == AnalysisExecutionStatus.Running).Select(s => new AnalysisDto()
            {
                FileFullPath = s.FileFullPath,
                OriginalFileNameOnly = s.OriginalFileNameOnly,
                Uuid = s.Uuid.ToString(),
                AnalysisStatus = s?.Status ?? AnalysisExecutionStatus.NotStarted,
                StartTime = s.StartTime,
                EndTime = s.EndTime,
            }).ToList();
        }
        internal void AddLocalFolderToRepository(string fullpath)
        {
            GlobalParameters.Config.LocalSearchIndexFolders.Add(fullpath);
            // Saved before the restart, which cancels any running index pass first.
            GlobalParameters.SaveData(forceWrite: true);
            RestartIndexing();
        }
        internal void RemoveLocalFolderToRepository(string fullpath)
        {
            GlobalParameters.Config.LocalSearchIndexFolders.Remove(fullpath);
            GlobalParameters.SaveData(forceWrite: true);
            RestartIndexing();
        }
        internal List<string> UpdateLocalFolderToRepository(List<string> fullpaths)
        {
            var listPath = new List<string>();
            foreach (var fullpath in fullpaths)
            {
                // Paths that are not existing directories are dropped: ["/a" exists, "/b" missing]
                // stores and returns ["/a"].
                if (System.IO.Directory.Exists(fullpath))
                {
                    listPath.Add(fullpath);
                }
            }
            // Replaces the whole list instead of merging it.
            GlobalParameters.Config.LocalSearchIndexFolders = listPath;
            GlobalParameters.SaveData(forceWrite: true);
            RestartIndexing();
            return listPath;
        }
    }
}

/*
 * StartRunAnalysisTaskList runs the tasks one after another on a background task, each through
 * Run. Run gives the task a fresh Analysis holding a snapshot of the settings. It then runs the
 * local comparison, the web search and AI detection as steps through RunStep, computes the
 * suspicion percent, and saves the task through AnalysisService. Events reach the caller's
 * callback from the background thread. Aborting goes through the AbortHandler created for each
 * run. The public methods after Run let the caller include or exclude sources, change the minimum
 * passage count, compare one URL on demand, or read the result; the changes are saved again.
 */
using Pelteria.Communication;
using Pelteria.Diagnostics;
using Pelteria.Dto;
using Pelteria.HostServices;
using Pelteria.LocalStorage;
using Pelteria.NetCore;
using Pelteria.NetCore.Dto;
using Pelteria.PlagiarismAnalyzer.Persistence;
using Pelteria.PlagiarismAnalyzer.SearchEngines;
using Pelteria.PlagiarismAnalyzer.Services;
using Pelteria.Util;
using System.Net;
using System.Text.RegularExpressions;
using TellaRix;
using TellaRix.TextProcessing;
using TellaRix.TextProcessing.Model;
using static Pelteria.PlagiarismAnalyzer.AnalyzerEventInfo;

namespace Pelteria.PlagiarismAnalyzer
{
    /// <summary>
    /// Runs analyses in the background: the text is compared with the sources that the settings ask for
    /// (the documents of the local index, the pages that the search engines find on the web), each source kept
    /// with its passages, share and inclusion; and the AI-detection service's answer.
    /// </summary>
    public class AnalyzerService
    {
        /// <summary>How many words in a row make a passage.</summary>
        private const int MinWordsInPassage = 5;

        /// <summary>The web is searched with the first words of at most MaxQueries sentences.</summary>
        private const int MaxQueries = 10;
        /// <summary>
        /// How many of a sentence's first words form one query; a sentence of 5 to 7 words is taken
        /// whole.
        /// </summary>
        private const int WordsInQuery = 8;

        /// <summary>
        /// Taken from the ServiceLocator when this service is built; it saves each task after its
        /// run and after every later change.
        /// </summary>
        private readonly AnalysisService analysisService = ServiceLocator.Default.Get<AnalysisService>();

        /// <summary>
        /// Guards against a second run; cleared in the run's finally block.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Replaced by a new handler on each StartRunAnalysisTaskList call. A caller holding the
        /// previous handler can abort only the earlier run.
        /// </summary>
        public AbortHandler Abort { get; private set; } = new AbortHandler();

        /// <summary>
        /// Returns at once and throws if a run is already going. An exception escaping Run, such as
        /// a failing save, stops the remaining tasks and is reported as InterruptionMessageUpdate.
        /// </summary>
        public void StartRunAnalysisTaskList(List<AnalysisTask> tasks, Action<AnalyzerEventInfo> callback)
        {
            if (IsRunning)
                throw new ApplicationException(GlobalResources.AnalysisIsRunning);
            IsRunning = true;
            var abort = Abort = new AbortHandler();
            // A copy, so changes the caller makes to its list don't reach the running loop.
            tasks = tasks.ToList();
            Task.Run(() =>
            {
                try
                {
                    // The abort is checked before each task; once it is set, the remaining tasks
                    // are not started.
                    foreach (var task in tasks.TakeWhile(_ => !abort.IsAborting))
                        Run(task, abort, callback);
                }
                catch (Exception e)
                {
                    Logger.Log(e, "AnalyzerService");
                    callback(new AnalyzerEventInfo() { InfoType = EventType.InterruptionMessageUpdate, Data = e.Message });
                }
                finally
                {
                    IsRunning = false;
                    // Always sent last, naming the list's last task even if that task never ran;
                    // IsRunning is already false by then.
                    callback(new AnalyzerEventInfo() { AnalysisTask = tasks.LastOrDefault(), InfoType = EventType.AnalysisUpdated, Data = "" });
                }
            });
        }

        /// <summary>
        /// The settings are copied into Config, so later changes to the settings don't alter which
        /// steps this saved analysis records. The task ends as Stopped whether it finished or was
        /// aborted, and the percent is computed from whatever sources were found.
        /// </summary>
        private void Run(AnalysisTask task, AbortHandler abort, Action<AnalyzerEventInfo> callback)
        {
            void Report(EventType type, string data) => callback(new AnalyzerEventInfo() { AnalysisTask = task, InfoType = type, Data = data });

            var settings = GlobalParameters.Config;
            task.Status = AnalysisExecutionStatus.Running;
            task.StartTime = DateTime.Now;
            task.EndTime = null;
            var analysis = task.Analysis = new Analysis()
            {
                Config = new AnalysisSettingsDto()
                {
                    SearchLocalFolders = settings.SearchLocalFolders,
                    SearchInternet = settings.SearchInternet,
                    EnableAIDetection = settings.EnableAIDetection
                },
                Result = new AnalysisResult() { Text = task.Content }
            };
            // Computed once and shared by every Compare call in both steps.
            var words = WordsAndPositionsArray.FromText(task.Content);

            if (analysis.Config.SearchLocalFolders)
            {
                RunStep(analysis, AnalysisStats.AnalysisSteps.CompareLocalDocuments, abort, () =>
                {
                    Report(EventType.StatusMessageUpdate, "Comparing with the local documents");
                    var documents = GlobalStorage.IndexManagerWorker.GetDocuments();
                    for (int i = 0; i < documents.Count && !abort.IsAborting; i++)
                    {
                        // With 3 documents the reports are 0, 33 and 66, then 100 after the loop.
                        Report(EventType.LocalProgress, (i * 100 / documents.Count).ToString());
                        AddSource(analysis.Result, Compare(task.Content, words, documents[i].Path, Path.GetFileName(documents[i].Path), documents[i].Content));
                    }
                    Report(EventType.LocalProgress, "100");
                });
            }

            if (analysis.Config.SearchInternet)
            {
                RunStep(analysis, AnalysisStats.AnalysisSteps.SearchWeb, abort, () => SearchWeb(task, words, abort, Report));
            }

            if (analysis.Config.EnableAIDetection && !abort.IsAborting)
            {
                // A null abort lets RunStep mark the step Completed even if an abort comes during
                // it. The step is skipped only when the abort was set before it, and it stops on
                // the application's token rather than the abort.
                RunStep(analysis, AnalysisStats.AnalysisSteps.AIDetection, null, () =>
                {
                    Report(EventType.AIProgress, "0");
                    new AIDetectionService().Detect(analysis.Result, AppLifetime.Token);
                    Report(EventType.AIProgress, "100");
                });
            }

            analysis.SuspicionsPercent = analysis.Result.ComputeSuspicionsPercent();
            task.EndTime = DateTime.Now;
            task.Status = AnalysisExecutionStatus.Stopped;
            Report(EventType.StatusMessageUpdate, abort.IsAborting ? "Analysis aborted" : $"Analysis finished: {analysis.SuspicionsPercent}% suspicious");
            analysisService.Save(task);
        }

        /// <summary>Asks each search engine for the first words of the text's sentences, then compares the pages found.</summary>
        private static void SearchWeb(AnalysisTask task, WordsAndPositionsArray words, AbortHandler abort, Action<EventType, string> report)
        {
            report(EventType.StatusMessageUpdate, "Searching the web");
            var queries = Queries(task.Content);
            var engines = SEManager.Engines;
            var urls = new List<string>();
            using (var http = new HttpRequestAsync2(Logger.Default))
            {
                int done = 0;
                // Every query goes to every engine, so 2 queries and 3 engines make 6 requests.
                foreach (var (query, engine) in queries.SelectMany(q => engines.Select(e => (q, e))))
                {
                    if (abort.IsAborting)
                        return;
                    // The requests fill the first half of the progress: for 6 requests the reports
                    // are 0, 8, 16, 25, 33 and 41.
                    report(EventType.WebProgress, (50 * done++ / (queries.Count * engines.Count)).ToString());
                    // An abort seen before a request returns without comparing any page, and
                    // RunStep then marks the step Failed.
                    var response = http.DoRequest(new RequestData(30000) { Method = HttpMethod.Get, Url = engine.UrlTemplate.Replace("{query}", Uri.EscapeDataString(query)) }, AppLifetime.Token, null);
                    if (response.HasError)
                    {
                        Logger.Log("Search engine " + engine.Name + ": " + response.Erro);
                        continue;
                    }
                    // The engine's pattern must capture the link in a group named "url". The link
                    // is HTML-decoded, then decoded by UrlNormalizer, and kept if valid, not a
                    // file and not already listed, in order of first finding.
                    foreach (Match m in Regex.Matches(response.Data ?? "", engine.ResultLinkPattern))
                    {
                        string link = UrlNormalizer.DecodeUrl(WebUtility.HtmlDecode(m.Groups["url"].Value));
                        if (UrlNormalizer.IsValid(link, out bool isFile) && !isFile && !urls.Contains(link))
                            urls.Add(link);
                    }
                }
            }

            for (int i = 0; i < urls.Count && !abort.IsAborting; i++)
            {
                // The page comparisons fill the second half: with 4 URLs the reports are 50, 62,
                // 75 and 87, then 100.
                report(EventType.WebProgress, (50 + 50 * i / urls.Count).ToString());
                try
                {
                    AddSource(task.Analysis.Result, Compare(task.Content, words, urls[i], urls[i], FetchPageText(urls[i], AppLifetime.Token)));
                }
                catch (Exception e)
                {
                    // A page that fails to fetch or compare is logged and skipped; the rest go on.
                    Logger.Log("Page not compared: " + urls[i] + ": " + e.Message);
                }
            }
            report(EventType.WebProgress, "100");
        }

        /// <summary>The first words of the text's sentences that have enough of them.</summary>
        private static List<string> Queries(string text)
        {
            // Sentences are split on the separator characters and broken into \w+ words. A
            // sentence of fewer than 5 words is dropped. "The quick brown fox jumps over the lazy
            // dog" gives "The quick brown fox jumps over the lazy". Duplicates are removed, and
            // only the first 10 queries are kept.
            return text.Split(TextUtils.SentenceSeparatorChars)
                .Select(s => Regex.Matches(s, @"\w+").Select(m => m.Value).ToList())
                .Where(w => w.Count >= MinWordsInPassage)
                .Select(w => string.Join(" ", w.Take(WordsInQuery)))
                .Distinct()
                .Take(MaxQueries)
                .ToList();
        }

        /// <summary>Runs a step; one that an abort cut short is not completed.</summary>
        private static void RunStep(Analysis analysis, AnalysisStats.AnalysisSteps step, AbortHandler abort, Action run)
        {
            analysis.Stats.StepsStatus[step] = AnalysisStats.AnalysisStepsStatus.Running;
            try
            {
                run();
                // An abort during the step marks it Failed; a null abort can only end in Completed
                // or, through an exception, Failed.
                analysis.Stats.StepsStatus[step] = abort?.IsAborting == true ? AnalysisStats.AnalysisStepsStatus.Failed : AnalysisStats.AnalysisStepsStatus.Completed;
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the later steps and the save still
                // run.
                Logger.Log(e, "AnalyzerService " + step);
                analysis.Stats.StepsStatus[step] = AnalysisStats.AnalysisStepsStatus.Failed;
            }
        }

        private static void AddSource(AnalysisResult result, AnalysisSource source)
        {
            // A source without passages is dropped; the lock lets several threads add to the list.
            if (source.Passages.Count > 0)
            {
                lock (result.Sources)
                    result.Sources.Add(source);
            }
        }

        /// <summary>The passages of the text found in a source, and the share of the text's word pairs that the source holds.</summary>
        internal static AnalysisSource Compare(string text, WordsAndPositionsArray words, string url, string title, string sourceText)
        {
            // Passage ends are clamped to the lengths of their texts so the slices stay in range;
            // starts are taken as the extractor gives them.
            return new AnalysisSource()
            {
                Url = url,
                Title = title,
                Percent = TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText(words, sourceText),
                Passages = CorrelationExtractor.BuildCorrelationList(words, sourceText, MinWordsInPassage).Select(c => new AnalysisPassage()
                {
                    Start = c.DocTextPosStart,
                    End = Math.Min(c.DocTextPosEnd, text.Length),
                    Text = text[c.DocTextPosStart..Math.Min(c.DocTextPosEnd, text.Length)],
                    SourceText = sourceText[c.FoundTextPosStart..Math.Min(c.FoundTextPosEnd, sourceText.Length)]
                }).ToList()
            };
        }

        /// <summary>A web page's text: HTML as text, a PDF or office file through the extractors.</summary>
        internal static string FetchPageText(string url, CancellationToken cancellationToken)
        {
            using var httpRequester = new PelteriaHostHttpRequester(Logger.Default);
            // Pages time out after 30 s and files after 60 s; larger than 20,000,000 bytes is the
            // download limit.
            var request = new PelteriaHostRequestDto() { Url = url, TimeOut = 30000, TimeOutPageDownload = 30000, TimeOutFileDownload = 60000, MaxDownloadSize = 20000000 };
            var response = new PelteriaHostUrlCatcher(httpRequester, Logger.Default, Logger.CrashMarker).GetStringFromUrl(request, cancellationToken, false);
            // Errors become an ApplicationException with the response's message, and missing data
            // becomes an empty string.
            if (response.HasError)
                throw new ApplicationException(response.Erro);
            return response.Data ?? "";
        }

        public TextComparisonDto CompareWith(AnalysisTask task, string url)
        {
            // A one-off comparison: it is neither added to the task's result nor saved.
            var source = Compare(task.Content, WordsAndPositionsArray.FromText(task.Content), url, url, FetchPageText(url, AppLifetime.Token));
            return new TextComparisonDto() { Url = url, Percent = source.Percent, Passages = source.Passages };
        }

        public void UpdateResultInclusion(AnalysisTask task, string url, bool mustInclude)
        {
            // Sets every source with that URL, since a URL can appear more than once; the task
            // must already have an Analysis.
            foreach (var source in task.Analysis.Result.Sources.Where(s => s.Url == url))
                source.Include = mustInclude;
            task.Analysis.SuspicionsPercent = task.Analysis.Result.ComputeSuspicionsPercent();
            analysisService.Save(task);
        }

        public void UpdateConfig(AnalysisTask task, int? minOccurrencesToIncludeInReport)
        {
            // Null leaves the minimum as it is, but the percent is still recomputed and the task
            // saved.
            if (minOccurrencesToIncludeInReport.HasValue)
                task.Analysis.Result.MinOccurrencesToIncludeInReport = minOccurrencesToIncludeInReport.Value;
            task.Analysis.SuspicionsPercent = task.Analysis.Result.ComputeSuspicionsPercent();
            analysisService.Save(task);
        }

        public AnalysisResultDto GetResultWebVersion(AnalysisTask task)
        {
            // Null task gives null. A task without an Analysis gives a result with only its id and
            // status set.
            if (task == null)
                return null;
            var result = task.Analysis?.Result;
            // Sources is the result's own list, not a copy.
            return new AnalysisResultDto()
            {
                AnalysisUuid = task.Uuid.ToString(),
                AnalysisStatus = task.Status,
                SuspicionsPercent = task.Analysis?.SuspicionsPercent,
                MinOccurrencesToIncludeInReport = result?.MinOccurrencesToIncludeInReport,
                AIDetectionStatus = result?.AIDetectionStatus,
                AIProbability = result?.AIProbability,
                Sources = result?.Sources
            };
        }

        public AnalysisResult GetResultDesktopVersion(AnalysisTask task)
        {
            // Null when there is no task or no analysis.
            return task?.Analysis?.Result;
        }
    }
}

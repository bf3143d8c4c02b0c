/*
 * Runs request work for a host process: request DTOs are queued with bounded capacity and limited
 * concurrency, dispatched by URL scheme to a document text extractor, a CEF fetch, a URL catcher,
 * a config loader or plain HTTP, and their results are held until a caller polls for them.
 * EnqueueTask registers each task by uid and adds it to a bounded queue. The loop started by Start
 * takes tasks, waits for a concurrency slot and runs each on the thread pool under a hard timeout.
 * Finished results go to a done queue that GetCompletedResponses drains, and CancelTask cancels
 * tasks by uid. A named-pipe wrapper sends and reads string messages with timeouts.
 */
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Net;
using Pelteria.Cef;
using Pelteria.Communication;
using Pelteria.Diagnostics;
using Pelteria;
using Pelteria.Util;

namespace Pelteria.HostServices
{
    internal class PelteriaHostCefServer
    {
        private readonly Logger logger;
        private readonly CrashMarker crashMarker;

        public PelteriaHostCefServer(Logger logger, CrashMarker crashMarker)
        {
            this.logger = logger;
            this.crashMarker = crashMarker;
        }

        /// <summary>
        /// Each call builds a fresh HttpRequester forced to FetchModes.ForceUseCef with the
        /// request's proxy and the caller's token, so no requester state carries over between
        /// requests.
        /// </summary>
        internal ResponseData DoRequest(PelteriaHostRequestDto request, CancellationToken cancellationToken)
        {
            var requestData = request.ToRequestData();
            var httpRequester = new HttpRequester(FetchModes.ForceUseCef, cancellationToken, request.GetProxy(), logger, crashMarker);
            return httpRequester.DoRequest(requestData);
        }
    }


    /// <summary>
    /// Bounded producer/consumer for host tasks; Start must be called before anything queued is
    /// processed, and Dispose stops the consumer loop.
    /// </summary>
    internal class PelteriaHostConsumer : IDisposable
    {
        private readonly int maxConcurrentTasks;
        private readonly int maxQueuedTasks;
        /// <summary>
        /// Capacity is maxQueuedTasks, so TryAdd fails instead of blocking when the queue is full,
        /// which is how EnqueueTask rejects work.
        /// </summary>
        private BlockingCollection<PelteriaHostSubProgramServer2.TaskRequest> TaskQueue;
        /// <summary>
        /// Holds maxConcurrentTasks permits; the Start loop takes one before ProcessAsync, and it
        /// is released when the task finishes or is dropped after the wait.
        /// </summary>
        private readonly SemaphoreSlim taskSlots;
        private readonly Action<string>? hardTimeoutHandler;
        /// <summary>
        /// True only when no handler was given; then a task that stays stuck after cancellation
        /// schedules a process exit.
        /// </summary>
        private readonly bool terminateProcessAfterHardTimeout;
        private Timer? hardTimeoutProcessExitFallbackTimer;
        /// <summary>
        /// Finished tasks waiting for GetCompletedResponses; canceled tasks that got no response
        /// are never added.
        /// </summary>
        private ConcurrentQueue<PelteriaHostSubProgramServer2.TaskRequest> TasksDone = new();
        /// <summary>
        /// Holds every task from enqueue until it is finished, purged or force-completed; a uid
        /// already present is rejected as a duplicate.
        /// </summary>
        private ConcurrentDictionary<string, PelteriaHostSubProgramServer2.TaskRequest> TasksByUid = new();
        private Logger logger;
        private CrashMarker crashMarker;
        private bool running = false;
        private int activeTasks;
        private int queueDepthMax;
        private int queueRejectedTotal;
        private int queuePurgedCanceledTotal;
        /// <summary>
        /// Serializes purges and enqueues, because a purge empties the whole queue and refills it,
        /// and an interleaved TryAdd could change the order or steal capacity.
        /// </summary>
        private readonly object queueMaintenanceSync = new();

        public PelteriaHostConsumer(Logger logger, CrashMarker crashMarker, int maxConcurrentTasks, int maxQueuedTasks)
            : this(logger, crashMarker, null, maxConcurrentTasks, maxQueuedTasks)
        {
        }

        /// <summary>
        /// Both limits are clamped to at least 1, so passing 0 gives one slot and a queue of one; a
        /// null handler turns on process exit after a stuck hard timeout.
        /// </summary>
        internal PelteriaHostConsumer(Logger logger, CrashMarker crashMarker, Action<string>? hardTimeoutHandler, int maxConcurrentTasks = 6, int maxQueuedTasks = 12)
        {
            this.logger = logger;
            this.crashMarker = crashMarker;
            this.hardTimeoutHandler = hardTimeoutHandler;
            this.terminateProcessAfterHardTimeout = hardTimeoutHandler == null;
            this.maxConcurrentTasks = Math.Max(1, maxConcurrentTasks);
            this.maxQueuedTasks = Math.Max(1, maxQueuedTasks);
            TaskQueue = new BlockingCollection<PelteriaHostSubProgramServer2.TaskRequest>(this.maxQueuedTasks);
            taskSlots = new SemaphoreSlim(this.maxConcurrentTasks);
        }

        /// <summary>
        /// Starts one long-running loop; it ends when ct is canceled or Dispose disposes the queue,
        /// and any other exception is logged and retried after a 500 ms pause.
        /// </summary>
        public void Start(CancellationToken ct)
        {
            running = true;
            Task.Factory.StartNew(() =>
            {
                while (running)
                {
                    try
                    {
                        PelteriaHostSubProgramServer2.TaskRequest tr = TaskQueue.Take(ct);
                        tr.InQueue = false;
                        GlobalStats.SetCounter(StatsCounterType.PELTERIA_QUEUE_DEPTH, TaskQueue.Count);
                        // A task canceled while queued is finished without a response, so it never
                        // appears in completed responses.
                        if (tr.IsCanceled)
                        {
                            FinishTask(tr, null);
                            continue;
                        }

                        // Blocks until fewer than maxConcurrentTasks tasks run; the task is
                        // already out of the queue here, so one task can wait for a slot without
                        // counting toward queue depth.
                        taskSlots.Wait(ct);
                        // Cancellation can arrive during the wait; the slot is returned here
                        // because ProcessAsync, which normally releases it, is not called.
                        if (tr.IsCanceled)
                        {
                            taskSlots.Release();
                            FinishTask(tr, null);
                            continue;
                        }

                        ProcessAsync(tr);
                    }
                    catch (OperationCanceledException) when (ct.IsCancellationRequested)
                    {
                        // The filter means an OperationCanceledException not caused by ct falls
                        // through to the general catch and the loop keeps running.
                        break;
                    }
                    catch (ObjectDisposedException)
                    {
                        // Dispose disposes TaskQueue, which makes Take throw this and ends the
                        // loop.
                        break;
                    }
                    catch (Exception ex)
                    {
                        logger.Log(
                            "PelteriaHostConsumer.Start: " + ex.Message + "\n" + ex.StackTrace,
                            LogLevel.Error);
                        Thread.Sleep(500);
                    }
                }
            }, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        private void SetTaskDone(PelteriaHostSubProgramServer2.TaskRequest tr, ResponseData? rd)
        {
            tr.ResponseData = rd;
            tr.CompletedUtcTicks = DateTime.UtcNow.Ticks;
            TasksDone.Enqueue(tr);
        }

        /// <summary>
        /// A response is published only when one exists and the task was not canceled; in every
        /// case the uid is freed and the task disposed, so later CancelTask calls for it report not
        /// found.
        /// </summary>
        private void FinishTask(PelteriaHostSubProgramServer2.TaskRequest tr, ResponseData? rd)
        {
            if (rd != null && !tr.IsCanceled)
                SetTaskDone(tr, rd);
            TasksByUid.TryRemove(tr.Uid, out _);
            tr.Dispose();
        }


        /// <summary>
        /// Drains every finished task into uid-keyed maps; if any drained task was hard-timed out,
        /// the whole reply asks the host to terminate after it.
        /// </summary>
        public PelteriaHostResponseDto GetCompletedResponses()
        {
            PelteriaHostResponseDto tasksDone = new PelteriaHostResponseDto();
            Dictionary<string, ResponseData?> responses = new Dictionary<string, ResponseData?>(TasksDone.Count);
            Dictionary<string, long> responseCompletedUtcTicks = new Dictionary<string, long>(TasksDone.Count);
            while (TasksDone.TryDequeue(out var tr))
            {
                responses.Add(tr.Uid, tr.ResponseData);
                responseCompletedUtcTicks.Add(tr.Uid, tr.CompletedUtcTicks);
                tasksDone.TerminateHostAfterResponse |= tr.TerminateHostAfterResponse;
            }
            tasksDone.Responses = responses;
            tasksDone.ResponseCompletedUtcTicks = responseCompletedUtcTicks;

            // When no CEF manager exists, fixed defaults are reported: 0 locks, 2 idle workers,
            // not busy, and idle workers available for proxy search.
            CefManager? current = CefManager.Default;
            tasksDone.CntCefLock = current?.CurrentLocks ?? 0;
            tasksDone.CntCefIdleWorkers = current?.CurrentIdleWorkers ?? 2;
            tasksDone.CefIsBusy = current?.IsBusyForScheduling ?? false;
            tasksDone.CefHasIdleWorkersForProxySearch = current?.HasIdleWorkersForProxySearchState ?? true;
            tasksDone.HostQueueDepth = TaskQueue.Count;
            tasksDone.HostQueueDepthMax = Volatile.Read(ref queueDepthMax);
            tasksDone.HostQueueRejectedTotal = Volatile.Read(ref queueRejectedTotal);
            tasksDone.HostQueuePurgedCanceledTotal = Volatile.Read(ref queuePurgedCanceledTotal);
            tasksDone.HostActiveTasks = Volatile.Read(ref activeTasks);
            tasksDone.HostMaxConcurrentTasks = maxConcurrentTasks;
            tasksDone.HostMaxQueuedTasks = maxQueuedTasks;

            return tasksDone;
        }

        /// <summary>
        /// The caller already holds a slot; whether the work ends normally, throws, or Task.Run
        /// itself fails, the slot is released and activeTasks decremented exactly once.
        /// </summary>
        private void ProcessAsync(PelteriaHostSubProgramServer2.TaskRequest tr)
        {
            Interlocked.Increment(ref activeTasks);
            try
            {
                Task.Run(() =>
                {
                    var loopWatcher = new LoopWatcher(0);
                    object hardTimeoutSync = new object();
                    bool taskFinished = false;
                    Timer? hardTimeoutEscalationTimer = null;
                    int hardTimeout = GetHardTimeoutMilliseconds(tr.RequestDto!);
                    // One-shot timer: after hardTimeout ms it logs and cancels the task's token,
                    // then arms a 10000 ms escalation; both callbacks check taskFinished under the
                    // lock, so neither acts after the finally block.
                    using var hardTimeoutTimer = new Timer(_ =>
                    {
                        lock (hardTimeoutSync)
                        {
                            if (taskFinished)
                                return;

                            string message =
                                $"PelteriaHost hard timeout after {hardTimeout}ms; cancellation requested; " +
                                $"uuid={tr.Uid}; active={Volatile.Read(ref activeTasks)}; queue={TaskQueue.Count}/{maxQueuedTasks}; url={tr.RequestDto?.Url}";
                            logger?.Log(message, LogLevel.Warning);
                            tr.Cancel();
                            // If the task still has not finished, it is force-completed with a
                            // Gone response that flags host termination, then the handler runs or,
                            // without one, a process exit is scheduled 5000 ms later; with a 30000
                            // ms hard timeout, cancellation comes at 30 s, forced completion at 40
                            // s and exit at 45 s.
                            hardTimeoutEscalationTimer = new Timer(__ =>
                            {
                                lock (hardTimeoutSync)
                                {
                                    if (taskFinished)
                                        return;

                                    string stuckMessage =
                                        $"PelteriaHost task did not stop within 10000ms after cancellation; " +
                                        $"uuid={tr.Uid}; active={Volatile.Read(ref activeTasks)}; queue={TaskQueue.Count}/{maxQueuedTasks}; url={tr.RequestDto?.Url}";
                                    logger?.Log(stuckMessage, LogLevel.Error);
                                    CompleteHardTimedOutTask(tr, stuckMessage);
                                    hardTimeoutHandler?.Invoke(stuckMessage);
                                    if (terminateProcessAfterHardTimeout)
                                        ScheduleHardTimeoutExitFallback(stuckMessage);
                                }
                            }, null, 10000, Timeout.Infinite);
                        }
                    }, null, hardTimeout, Timeout.Infinite);
                    ResponseData? responseData = null;
                    try
                    {
                        // A task canceled between dequeue and here skips Process; the finally
                        // block still runs and finishes it without a response.
                        if (tr.IsCanceled)
                            return;
                        responseData = Process(tr.RequestDto!, tr.CancellationToken);
                    }
                    catch (Exception ex)
                    {
                        logger.Log(ex.Message, LogLevel.Debug);
                        // Failures become a response with an empty body and the message as error,
                        // so the caller still gets an entry, unless the task was canceled, in
                        // which case FinishTask drops it.
                        responseData = new ResponseData("", ex.Message);
                    }
                    finally
                    {
                        // Setting the flag under the same lock the timers use keeps their
                        // callbacks from acting afterwards; the first timer is disposed by its
                        // using declaration when the lambda exits.
                        lock (hardTimeoutSync)
                        {
                            taskFinished = true;
                            hardTimeoutEscalationTimer?.Dispose();
                        }
                        // After a forced completion the task is already canceled and unregistered,
                        // so this call does not publish a second response.
                        FinishTask(tr, responseData);
                        Interlocked.Decrement(ref activeTasks);
                        taskSlots.Release();
                    }
                });
            }
            catch (Exception ex)
            {
                logger.Log(
                    "PelteriaHostConsumer.ProcessAsync: " + ex.Message + "\n" + ex.StackTrace,
                    LogLevel.Error);
                FinishTask(tr, new ResponseData("", ex.Message));
                Interlocked.Decrement(ref activeTasks);
                taskSlots.Release();
            }
        }

        internal static int GetHardTimeoutMilliseconds(PelteriaHostRequestDto request)
        {
            return PelteriaHostTimeoutPolicy.GetHardTimeoutMilliseconds(request);
        }

        /// <summary>
        /// Returns false when the uid is not registered, such as after the task already finished.
        /// </summary>
        internal bool CompleteHardTimedOutTask(string uid, string message)
        {
            return TasksByUid.TryGetValue(uid, out var taskRequest) &&
                CompleteHardTimedOutTask(taskRequest, message);
        }

        /// <summary>
        /// Removes the uid and proceeds only when the removed entry is this same instance; it then
        /// cancels the task, flags host termination and publishes a 410 Gone response.
        /// </summary>
        private bool CompleteHardTimedOutTask(PelteriaHostSubProgramServer2.TaskRequest taskRequest, string message)
        {
            if (!TasksByUid.TryRemove(taskRequest.Uid, out var currentTask))
                return false;
            if (!ReferenceEquals(currentTask, taskRequest))
                return false;

            taskRequest.Cancel();
            taskRequest.TerminateHostAfterResponse = true;
            SetTaskDone(taskRequest, new ResponseData("", "PelteriaHost hard timeout; request aborted before host restart", HttpStatusCode.Gone));
            return true;
        }

        /// <summary>
        /// Only one exit fallback is pending at a time: a newer call replaces and disposes the
        /// older timer, which restarts the 5000 ms delay.
        /// </summary>
        private void ScheduleHardTimeoutExitFallback(string message)
        {
            var timer = new Timer(_ => TerminateProcessAfterHardTimeout(message), null, 5000, Timeout.Infinite);
            var oldTimer = Interlocked.Exchange(ref hardTimeoutProcessExitFallbackTimer, timer);
            oldTimer?.Dispose();
        }

        /// <summary>
        /// Ends the whole process with exit code 3.
        /// </summary>
        private static void TerminateProcessAfterHardTimeout(string message)
        {
            Environment.ExitCode = 3;
            Environment.Exit(3);
        }

        private ResponseData Process(PelteriaHostRequestDto request, CancellationToken cancellationToken)
        {
            // A task canceled before dispatch throws here instead of starting any extractor or
            // request.
            cancellationToken.ThrowIfCancellationRequested();
            ResponseData responseData;
            if (request.Url.StartsWith("pdf://"))
            {
                var pdfpath = request.Url.Substring(6);
                if (!File.Exists(pdfpath))
                {
                    throw new ApplicationException("File not found: " + pdfpath);
                }

                responseData = new ResponseData(DocumentParser.PdfPigWithLineBreakDetection.Create().ExtractTextFromFile(pdfpath, cancellationToken), "");
            }
            else if (request.Url.StartsWith("doc://"))
            {
                var docpath = request.Url.Substring(6);
                if (!File.Exists(docpath))
                {
                    throw new ApplicationException("File not found: " + docpath);
                }

                responseData = new ResponseData(DocumentParser.DocExtractor.ExtrairTexto(docpath, cancellationToken), "");
            }
            else if (request.Url.StartsWith("rtf://"))
            {
                var rtfpath = request.Url.Substring(6);
                if (!File.Exists(rtfpath))
                {
                    throw new ApplicationException("File not found: " + rtfpath);
                }

                responseData = new ResponseData(DocumentParser.RtfExtractor.Create().ExtractTextFromFile(rtfpath, cancellationToken), "");
                Logger.Log(request.Url);
            }
            else if (request.Url.StartsWith("docx://"))
            {
                var docxpath = request.Url.Substring(7);
                if (!File.Exists(docxpath))
                {
                    throw new ApplicationException("File not found: " + docxpath);
                }

                responseData = new ResponseData(DocumentParser.DocxExtractor.Create().ExtractTextFromFile(docxpath, cancellationToken), "");
            }
            else if (request.Url.StartsWith("odt://"))
            {
                var odtpath = request.Url.Substring(6);
                if (!File.Exists(odtpath))
                {
                    throw new ApplicationException("File not found: " + odtpath);
                }

                responseData = new ResponseData(DocumentParser.OdtExtractor.Create().ExtractTextFromFile(odtpath, cancellationToken), "");
            }
            else if (request.Url.StartsWith("ifilter://"))
            {
                if (!OS.IsWindows())
                {
                    throw new NotSupportedException("Ifilter is supported only on Windows");
                }

                var filepath = request.Url.Substring(10);
                if (!File.Exists(filepath))
                {
                    throw new ApplicationException("File not found: " + filepath);
                }
                responseData = new ResponseData(new DocumentParser.IFilterExtractor().ExtractTextFromFile(filepath, cancellationToken), "");
            }
            else if (request.Url.StartsWith("urlextract://"))
            {
                // The DTO itself is rewritten, so the URL catcher sees the URL without the prefix.
                request.Url = request.Url.Substring(13); //remove urlextract://

                using var httpRequester = new PelteriaHostHttpRequester(logger);

                var urlCatcher = new PelteriaHostUrlCatcher(httpRequester, logger, crashMarker);
                responseData = urlCatcher.GetStringFromUrl(request, cancellationToken, false);
            }
            else if (request.Url.StartsWith("cef://"))
            {
                // As with urlextract, the stripped URL is written back into the DTO that the CEF
                // server converts into request data.
                request.Url = request.Url.Substring(6);
                var pelteriaCefServer = new PelteriaHostCefServer(logger, crashMarker);
                responseData = pelteriaCefServer.DoRequest(request, cancellationToken);
            }
            else if (request.Url.StartsWith("config://"))
            {
                // ExtraData must hold an encoded config DTO; its custom text extractors are
                // applied process-wide and the reply body is "ok".
                var configDto = PelteriaHostUtils.DecodeObject<PelteriaHostConfigDto>(request.ExtraData!)!;
                logger.Log("Extractors configured: " + request.ExtraData, LogLevel.Debug);
                DocumentParser.TextExtractorSettingsLoader.ApplyCustomTextExtractors(configDto.CustomTextExtractors);
                responseData = new ResponseData("ok", "");
            }
            else
            {
                using var httpRequester = new PelteriaHostHttpRequester(logger);
                responseData = httpRequester.DoRequest(request, cancellationToken);
            }
            return responseData;
        }


        /// <summary>
        /// The uid comes from the DTO or a new GUID, and the task's token is linked to the app
        /// lifetime token, so app shutdown cancels it; the reply carries the uid plus an error for
        /// a duplicate uid or a full queue.
        /// </summary>
        internal PelteriaHostResponseDto EnqueueTask(PelteriaHostRequestDto dto)
        {
            string uid = string.IsNullOrWhiteSpace(dto?.Uuid) ? Guid.NewGuid().ToString() : dto.Uuid;
            var tr = new PelteriaHostSubProgramServer2.TaskRequest();
            tr.Uid = uid;
            tr.RequestDto = dto;
            tr.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(AppLifetime.Token);
            // Registration comes before queueing, so CancelTask can already find the task while it
            // waits in the queue.
            if (!TasksByUid.TryAdd(uid, tr))
            {
                tr.Dispose();
                return CreateStatusResponse(uid, "Duplicate PelteriaHost request id");
            }

            lock (queueMaintenanceSync)
            {
                PurgeCanceledQueuedTasks();
                // When full, canceled tasks are purged again and the add retried once; if it still
                // fails the task is unregistered, disposed and counted as rejected.
                if (!TaskQueue.TryAdd(tr))
                {
                    PurgeCanceledQueuedTasks();
                    if (!TaskQueue.TryAdd(tr))
                    {
                    TasksByUid.TryRemove(uid, out _);
                    tr.Dispose();
                    Interlocked.Increment(ref queueRejectedTotal);
                    GlobalStats.AddCounter(StatsCounterType.PELTERIA_QUEUE_REJECTED, 1);
                    GlobalStats.SetCounter(StatsCounterType.PELTERIA_QUEUE_DEPTH, TaskQueue.Count);
                    return CreateStatusResponse(uid, $"PelteriaHost busy: queue full ({maxQueuedTasks})");
                    }
                }
                // InQueue and the depth metrics are set while still holding the lock, so a purge
                // cannot run in between.
                tr.InQueue = true;
                UpdateQueueDepthMetrics();
            }

            return CreateStatusResponse(uid);
        }

        /// <summary>
        /// Cancels the token; a queued task is removed right away by the purge, while a running
        /// task only sees the canceled token, so its result is dropped when it finishes.
        /// </summary>
        internal PelteriaHostResponseDto CancelTask(string uid)
        {
            if (TasksByUid.TryGetValue(uid, out var tr))
            {
                tr.Cancel();
                lock (queueMaintenanceSync)
                {
                    PurgeCanceledQueuedTasks();
                }
                return CreateStatusResponse(uid);
            }
            return CreateStatusResponse(uid, "Request not found");
        }

        /// <summary>
        /// Empties the whole queue, finishes canceled tasks without a response, and puts the rest
        /// back in their original order; a task that cannot be put back is canceled and counted as
        /// purged.
        /// </summary>
        private void PurgeCanceledQueuedTasks()
        {
            var pending = new List<PelteriaHostSubProgramServer2.TaskRequest>();
            int purged = 0;
            while (TaskQueue.TryTake(out var tr))
            {
                tr.InQueue = false;
                if (tr.IsCanceled)
                {
                    FinishTask(tr, null);
                    purged++;
                    continue;
                }

                pending.Add(tr);
            }

            foreach (var tr in pending)
            {
                if (!TaskQueue.TryAdd(tr))
                {
                    tr.Cancel();
                    FinishTask(tr, null);
                    purged++;
                    continue;
                }
                tr.InQueue = true;
            }

            if (purged > 0)
                Interlocked.Add(ref queuePurgedCanceledTotal, purged);
            UpdateQueueDepthMetrics();
        }

        private void UpdateQueueDepthMetrics()
        {
            int depth = TaskQueue.Count;
            GlobalStats.SetCounter(StatsCounterType.PELTERIA_QUEUE_DEPTH, depth);
            GlobalStats.SetMaxCounter(StatsCounterType.PELTERIA_QUEUE_DEPTH_MAX, depth);
            SetMax(ref queueDepthMax, depth);
        }

        /// <summary>
        /// Lock-free raise: retries the compare-exchange until target is at least value; with
        /// target 5, value 7 stores 7, and value 3 leaves 5 unchanged.
        /// </summary>
        private static void SetMax(ref int target, int value)
        {
            int seen;
            while (value > (seen = Volatile.Read(ref target)))
            {
                if (Interlocked.CompareExchange(ref target, value, seen) == seen)
                    return;
            }
        }

        /// <summary>
        /// Every status reply carries the current queue and concurrency metrics along with the uid
        /// and optional error.
        /// </summary>
        private PelteriaHostResponseDto CreateStatusResponse(string uid, string? error = null)
        {
            return new PelteriaHostResponseDto()
            {
                Uuid = uid,
                Error = error,
                HostQueueDepth = TaskQueue.Count,
                HostQueueDepthMax = Volatile.Read(ref queueDepthMax),
                HostQueueRejectedTotal = Volatile.Read(ref queueRejectedTotal),
                HostQueuePurgedCanceledTotal = Volatile.Read(ref queuePurgedCanceledTotal),
                HostActiveTasks = Volatile.Read(ref activeTasks),
                HostMaxConcurrentTasks = maxConcurrentTasks,
                HostMaxQueuedTasks = maxQueuedTasks
            };
        }

        /// <summary>
        /// Stops the loop, cancels any scheduled process exit by disposing its timer, and disposes
        /// the queue so a blocked Take throws and the loop exits.
        /// </summary>
        public void Dispose()
        {
            running = false;
            var timer = Interlocked.Exchange(ref hardTimeoutProcessExitFallbackTimer, null);
            timer?.Dispose();
            TaskQueue.Dispose();
        }
    }


    internal class PelteriaHostHttpRequester : IDisposable
    {
        private HttpRequestAsync2 httpRequestAsync;
        public PelteriaHostHttpRequester(Logger logger)
        {
            httpRequestAsync = new HttpRequestAsync2(logger);
        }

        public void Dispose()
        {
            httpRequestAsync?.Dispose();
        }

        /// <summary>
        /// On failure the request URL is appended to the error text, so errors from different
        /// requests can be told apart.
        /// </summary>
        internal ResponseData DoRequest(PelteriaHostRequestDto request, CancellationToken cancellationToken)
        {
            var result = httpRequestAsync.DoRequest(request.ToRequestData(), cancellationToken, request.GetProxy());
            if (!String.IsNullOrEmpty(result.Erro))
                result.Erro += " URL: " + request.Url;
            return result;
        }
    }






    /// <summary>
    /// Simplify communication with pipe.
    /// 
    /// </summary>
    internal class PelteriaHostPipeServer : IDisposable
    {
        /// <summary>
        /// Maximum number of server instances for the pipe name.
        /// </summary>
        private static int numThreads = 1;
        private NamedPipeServerStream pipeServer;
        public PelteriaHostPipeServer(string pipeName)
        {
            pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.InOut, numThreads, PipeTransmissionMode.Byte, PipeOptions.WriteThrough | PipeOptions.Asynchronous, 0, 0);
        }

        /// <summary>
        /// Waits up to timeout ms for a client and throws TimeoutException otherwise; any error in
        /// the callback is swallowed, so a failed connection also ends as a timeout.
        /// </summary>
        public void StartAndConnect(int timeout)
        {
            using var manualResetEvent = new ManualResetEventSlim();
            pipeServer.BeginWaitForConnection((IAsyncResult ac) =>
            {
                try
                {
                    pipeServer.EndWaitForConnection(ac);
                    manualResetEvent.Set();
                }
                catch (Exception)
                {
                    //ObjectDisposedException pet: When the client connection
                    //ends without reading or writing, the disposal happens
                    //Ignore, as we don't need to do anything on client disconnects
                }
            }, null);
            if (!manualResetEvent.Wait(timeout))
            {
                throw new TimeoutException("StartAndConnect Timeout");
            }
        }


        public void SendString(string value, int timeout)
        {
            // Any value containing a line feed throws before anything is written, so callers must
            // encode multi-line payloads first.
            if (value.Contains("\n"))
            {
                throw new ApplicationException("Invalid command");
            }
            StreamHelper.WritePipeMessage(pipeServer, value, timeout);
        }

        public string ReadString(int timeout)
        {
            return StreamHelper.ReadPipeMessage(pipeServer, timeout);
        }
        public bool IsConnected => pipeServer.IsConnected;

        /// <summary>
        /// Disconnects only a connected pipe and always closes the stream.
        /// </summary>
        public void Dispose()
        {
            if (pipeServer.IsConnected)
            {
                pipeServer.Disconnect();
            }
            pipeServer.Close();
        }

    }
}

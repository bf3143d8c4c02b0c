using Newtonsoft.Json;
using Pelteria.Communication;
using Pelteria.Diagnostics;

namespace Pelteria.HostServices
{
    /// <summary>
    /// The host sub-program: <c>PelteriaDesktopNet --pelteria-host &lt;pipeName&gt; [maxConcurrentTasks=6] [maxQueuedTasks=12]</c>
    /// serves one client on the named pipe (on Linux and macOS the unix socket <c>/tmp/CoreFxPipe_&lt;pipeName&gt;</c>).
    /// Each message is one line of JSON (UTF-8, '\n' at its end), a PelteriaHostCommandDto, answered by one line, a PelteriaHostResponseDto:
    /// <code>
    /// {"Command":"enqueue","Request":{"Uuid":"1","Url":"pdf:///tmp/a.pdf",...}}  queues the request: Uuid (given, or a new one); Error when the queue is full or the Uuid in use
    /// {"Command":"collect"}                                                     Responses: the responses completed since the last collect, by Uuid
    /// {"Command":"cancel","Uuid":"1"}                                           cancels a queued or running request, which then gives no response
    /// {"Command":"end"}                                                         an empty answer; the host ends
    /// </code>
    /// The host also ends when the client disconnects, when no client connects within ConnectTimeoutMilliseconds, and on AppLifetime.Stop().
    /// </summary>
    public static class PelteriaHostSubProgramServer2
    {
        public const string HostArgument = "--pelteria-host";

        private const int ConnectTimeoutMilliseconds = 60000;
        private const int WriteTimeoutMilliseconds = 30000;

        public static bool CheckIfStartsWithHostArgument(string[] args)
        {
            // Only the first argument is checked, with exact case.
            return args.Length > 0 && args[0] == HostArgument;
        }

        public static void StartListening(string[] args)
        {
            if (args.Length < 2)
                throw new ArgumentException("Usage: PelteriaDesktopNet " + HostArgument + " <pipeName> [maxConcurrentTasks] [maxQueuedTasks]");
            string pipeName = args[1];
            // A value that is not a number throws FormatException before anything starts.
            int maxConcurrentTasks = args.Length > 2 ? int.Parse(args[2]) : 6;
            int maxQueuedTasks = args.Length > 3 ? int.Parse(args[3]) : 12;

            Logger logger = Logger.LoggerPelteriaHost;
            logger.Log($"PelteriaHost started: pipe={pipeName}; maxConcurrentTasks={maxConcurrentTasks}; maxQueuedTasks={maxQueuedTasks}");
            // Linked so the consumer stops both on AppLifetime.Stop() and when this method leaves,
            // through the Cancel in finally.
            using var stopConsumer = CancellationTokenSource.CreateLinkedTokenSource(AppLifetime.Token);
            using var consumer = new PelteriaHostConsumer(logger, Logger.CrashMarker, maxConcurrentTasks, maxQueuedTasks);
            using var pipeServer = new PelteriaHostPipeServer(pipeName);
            try
            {
                // The consumer runs before the client connects; StartAndConnect waits up to
                // ConnectTimeoutMilliseconds.
                consumer.Start(stopConsumer.Token);
                pipeServer.StartAndConnect(ConnectTimeoutMilliseconds);
                // AppLifetime.Stop() closes the pipe: the read below ends
                using var stopRegistration = AppLifetime.Token.Register(pipeServer.Dispose);
                while (!AppLifetime.Token.IsCancellationRequested)
                {
                    // Null means the client closed its end.
                    string? message = pipeServer.ReadString(Timeout.Infinite);
                    if (message == null)
                        break;

                    // Each message is answered before the next one is read, so answers keep the
                    // order of the messages.
                    PelteriaHostResponseDto answer = Answer(consumer, message, out bool end);
                    pipeServer.SendString(PelteriaHostUtils.EncodeObject(answer), WriteTimeoutMilliseconds);
                    if (end)
                        break;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is TimeoutException)
            {
                logger.Log("PelteriaHost pipe: " + ex.Message, LogLevel.Warning);
            }
            finally
            {
                // Stops the consumer on every way out, before the usings dispose it.
                stopConsumer.Cancel();
            }
            logger.Log("PelteriaHost ended: pipe=" + pipeName);
        }

        /// <summary>The answer to one message; a message that cannot be read or served is answered with its Error.</summary>
        private static PelteriaHostResponseDto Answer(PelteriaHostConsumer consumer, string message, out bool end)
        {
            end = false;
            try
            {
                // An unreadable message lands in the catch below and is answered with its Error;
                // the host goes on.
                var command = PelteriaHostUtils.DecodeObject<PelteriaHostCommandDto>(message);
                switch (command?.Command)
                {
                    // An enqueue without a Request falls to the "Unknown message" answer.
                    case "enqueue" when command.Request != null:
                        return consumer.EnqueueTask(command.Request);
                    case "collect":
                        return consumer.GetCompletedResponses();
                    case "cancel":
                        // A missing Uuid is passed on as "".
                        return consumer.CancelTask(command.Uuid ?? "");
                    case "end":
                        // The empty answer is still sent before the loop ends.
                        end = true;
                        return new PelteriaHostResponseDto();
                    default:
                        return new PelteriaHostResponseDto() { Error = "Unknown message: " + message };
                }
            }
            catch (Exception ex)
            {
                return new PelteriaHostResponseDto() { Error = ex.Message };
            }
        }

        /// <summary>
        /// One request in the host, with its own cancellation, response and completion time.
        /// </summary>
        public class TaskRequest : IDisposable
        {
            public string Uid { get; set; } = string.Empty;
            public PelteriaHostRequestDto? RequestDto { get; set; }
            public CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();
            public CancellationToken CancellationToken => CancellationTokenSource.Token;
            public bool InQueue { get; set; }
            public bool IsCanceled => CancellationTokenSource.IsCancellationRequested;
            public ResponseData? ResponseData { get; set; }
            public long CompletedUtcTicks { get; set; }
            public bool TerminateHostAfterResponse { get; set; }

            /// <summary>
            /// A Cancel after Dispose is ignored.
            /// </summary>
            public void Cancel()
            {
                try
                {
                    CancellationTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public void Dispose()
            {
                CancellationTokenSource.Dispose();
            }
        }
    }

    internal static class PelteriaHostUtils
    {
        /// <summary>JSON on one line: a line break inside a string is written as \n.</summary>
        public static string EncodeObject(object value) => JsonConvert.SerializeObject(value, Formatting.None);

        /// <summary>
        /// The JSON text "null" gives null, which Answer treats as an unknown message.
        /// </summary>
        public static T? DecodeObject<T>(string text) => JsonConvert.DeserializeObject<T>(text);
    }

    /// <summary>
    /// The hard time-out of a host request, counted from the start of its task: past it the consumer cancels the task
    /// (and, when the task does not stop, answers with an error and ends the host).
    /// A request's own time-outs bound its HTTP work: TimeOut (connection and headers), then TimeOutPageDownload or TimeOutFileDownload (the body);
    /// the margin, half of that, leaves room for the text's extraction and the host's own work. Never under FloorMilliseconds.
    /// A time-out of 0 or less is not set: HttpRequestAsync2's default stands for it, as in the request itself.
    /// </summary>
    internal static class PelteriaHostTimeoutPolicy
    {
        internal const int FloorMilliseconds = 2000;

        public static int GetHardTimeoutMilliseconds(PelteriaHostRequestDto request)
        {
            // The sums are in long, so adding int time-outs cannot overflow. TimeOut 10000 with
            // page 20000 and file 60000 gives 10000 + 60000 = 70000, and 70000 + 35000 = 105000.
            long timeOut = HttpRequestAsync2.OrDefault(request.TimeOut, HttpRequestAsync2.DefaultTimeOut);
            // The larger body time-out is taken, since it is not known beforehand whether a page
            // or a file comes back.
            long download = Math.Max(
                HttpRequestAsync2.OrDefault(request.TimeOutPageDownload, HttpRequestAsync2.DefaultTimeOutPageDownload),
                HttpRequestAsync2.OrDefault(request.TimeOutFileDownload, HttpRequestAsync2.DefaultTimeOutFileDownload));
            long requestTimeOuts = timeOut + download;
            // Clamped before the cast, so the result always fits an int. A sum of 3 becomes 3 + 1
            // = 4, which is raised to 2000.
            return (int)Math.Clamp(requestTimeOuts + requestTimeOuts / 2, FloorMilliseconds, int.MaxValue);
        }
    }
}

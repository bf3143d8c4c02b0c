/*
 * Starts the host sub-program in-process on a fresh named pipe and drives it with one-line JSON
 * commands (enqueue, collect, cancel, end). An HttpListener on a free loopback port serves the
 * test pages: a redirect, a DOCX download, a request that never answers, and an HTML page at every
 * other path. Each test instance owns the listener, the temporary folder and the token that holds
 * /slow requests, and Dispose releases all three. Host.Send writes one command and reads one reply
 * line, so its calls must not overlap. Collect repeats collect until a condition over the gathered
 * responses and the host's state holds.
 */
using System.Diagnostics;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json;
using Pelteria.Communication;
using Pelteria.Diagnostics;
using Pelteria.HostServices;
using PageSize = UglyToad.PdfPig.Content.PageSize;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Program.Tests
{
    /// <summary>The host sub-program as the program starts it, on a named pipe, with a client and a web server on loopback.</summary>
    public class HostSubProgramTests : IDisposable
    {
        /// <summary>
        /// Served at every path except the three named ones; the page request expects the title and
        /// paragraph text with the script dropped and &amp;amp; decoded.
        /// </summary>
        private const string Html = "<html><head><title>Título</title><script>x()</script></head><body><p>Uma página &amp; seu texto</p></body></html>";

        private readonly HttpListener server = new HttpListener();
        /// <summary>
        /// Every /slow request waits on this token until Dispose cancels it.
        /// </summary>
        private readonly CancellationTokenSource slow = new CancellationTokenSource();
        private readonly string baseUrl;
        private readonly string folder = Directory.CreateTempSubdirectory("pelteria-host-").FullName;
        private readonly byte[] docx = MakeDocx("The host reads this DOCX.");

        public HostSubProgramTests()
        {
            // Port 0 makes the system choose a free port, whose number is read and released so
            // that HttpListener can bind the same port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            baseUrl = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            server.Prefixes.Add(baseUrl);
            server.Start();
            // Serve runs in the background for the instance's life, and its task is never awaited.
            Task.Run(Serve);
        }

        [Fact]
        public async Task Requests_OfEachKind_AreAnsweredWithTheirTexts()
        {
            File.WriteAllBytes(Path.Combine(folder, "a.pdf"), MakePdf("The host reads this PDF."));
            File.WriteAllBytes(Path.Combine(folder, "a.docx"), docx);
            // Requests with the pdf, docx, urlextract, cef and config schemes and plain HTTP,
            // including a missing file, a redirect, a size cap and a time-out. Each Uuid becomes
            // the key of its response in the dictionary Collect returns.
            var requests = new[]
            {
                new PelteriaHostRequestDto { Uuid = "pdf", Url = "pdf://" + Path.Combine(folder, "a.pdf") },
                new PelteriaHostRequestDto { Uuid = "docx", Url = "docx://" + Path.Combine(folder, "a.docx") },
                new PelteriaHostRequestDto { Uuid = "missing", Url = "pdf://" + Path.Combine(folder, "missing.pdf") },
                new PelteriaHostRequestDto { Uuid = "page", Url = "urlextract://" + baseUrl + "page" },
                new PelteriaHostRequestDto { Uuid = "download", Url = "urlextract://" + baseUrl + "a.docx" },
                new PelteriaHostRequestDto { Uuid = "http", Url = baseUrl + "redirect" },
                new PelteriaHostRequestDto { Uuid = "cut", Url = baseUrl + "page", MaxDownloadSize = 6 },
                new PelteriaHostRequestDto { Uuid = "late", Url = baseUrl + "slow", TimeOut = 300 },
                new PelteriaHostRequestDto { Uuid = "cef", Url = "cef://" + baseUrl + "page" },
                new PelteriaHostRequestDto { Uuid = "config", Url = "config://", ExtraData = "{\"CustomTextExtractors\":{\"hostconfig\":\"text\"}}" },
            };
            using var host = new Host();
            foreach (var request in requests)
            {
                // Enqueue replies at once with the request's uuid and a null Error, while the
                // texts arrive later through collect.
                var answer = host.Send("enqueue", request);
                Assert.Equal((request.Uuid, null), (answer.Uuid, answer.Error));
            }

            // Waits until every request has a response, whatever its outcome.
            var r = host.Collect((responses, _) => responses.Count == requests.Length);
            Assert.Equal("The host reads this PDF.", r["pdf"].Data);
            Assert.Equal("The host reads this DOCX.", r["docx"].Data);
            // A failed request comes back with its message in Erro rather than as an error of the
            // enqueue call.
            Assert.Equal("File not found: " + Path.Combine(folder, "missing.pdf"), r["missing"].Erro);
            Assert.Equal("Título\nUma página & seu texto", r["page"].Data.ReplaceLineEndings("\n"));
            Assert.Equal("The host reads this DOCX.", r["download"].Data);
            // A plain http URL yields the raw HTML after the redirect is followed, with
            // RedirectUrl set to the page it ended on and that page's status.
            Assert.Equal((Html, baseUrl + "page", HttpStatusCode.OK), (r["http"].Data, r["http"].RedirectUrl, r["http"].StatusCode));
            // MaxDownloadSize 6 stops the body after 6 bytes, which are the characters "<html>" at
            // the start of Html.
            Assert.Equal(("<html>", 6L), (r["cut"].Data, r["cut"].TotalBytesReceived));
            // /slow never answers, so a TimeOut of 300 ms ends that request with a time-out error.
            Assert.StartsWith("Time-out: the answer did not come within 300 ms", r["late"].Erro);
            Assert.Equal(Html, r["cef"].Data);
            Assert.Equal("ok", r["config"].Data);
            // Every response except the missing file and the time-out must have HasError false.
            Assert.All(r.Where(kv => kv.Key != "missing" && kv.Key != "late"), kv => Assert.False(kv.Value.HasError, kv.Key + ": " + kv.Value.Erro));

            // The end command must be acknowledged without error, and the StartListening task must
            // then finish within 10 s.
            Assert.Null(host.Send("end").Error);
            await host.Run.WaitAsync(TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void Cancel_DropsQueuedAndRunningRequests_AndAFullQueueRefusesMore()
        {
            // The two "1" limits go on the host's command line after the pipe name; the refusal
            // text below shows the queue limit is 1.
            using var host = new Host("1", "1");
            // one runs, one waits for its slot, one is queued: the next is refused
            var accepted = new List<string>();
            PelteriaHostResponseDto answer;
            // Enqueues /slow requests with a 20 s time-out, each named by the count accepted so
            // far, until one is refused; more than three accepted fails the test.
            while ((answer = host.Send("enqueue", new PelteriaHostRequestDto { Uuid = "slow" + accepted.Count, Url = baseUrl + "slow", TimeOut = 20000 })).Error == null)
            {
                accepted.Add(answer.Uuid);
                Assert.True(accepted.Count <= 3);
            }
            Assert.Equal("PelteriaHost busy: queue full (1)", answer.Error);

            // the running request would take 20 s: cancelled, it frees its slot at once
            var watch = Stopwatch.StartNew();
            // Every accepted uuid is cancelled whether it is running, waiting or queued, and an
            // unknown uuid gets "Request not found".
            foreach (var uuid in accepted)
                Assert.Null(host.Send("cancel", uuid: uuid).Error);
            Assert.Equal("Request not found", host.Send("cancel", uuid: "nothing").Error);
            // A new request is accepted straight after the cancellations, so the queue has room
            // again.
            Assert.Null(host.Send("enqueue", new PelteriaHostRequestDto { Uuid = "after", Url = baseUrl + "page" }).Error);
            // Waits until "after" has answered and no task is active. The cancelled requests must
            // leave no response, and the whole run must stay under 10 s, against their 20 s
            // time-out.
            var responses = host.Collect((r, state) => r.ContainsKey("after") && state.HostActiveTasks == 0);
            Assert.Equal(new[] { "after" }, responses.Keys);
            Assert.InRange(watch.ElapsedMilliseconds, 0, 10000);
        }

        [Fact]
        public void HardTimeOut_StopsATaskThatOutlastsTheRequestsTimeOuts()
        {
            // mkfifo is a Unix tool, so on Windows the test returns at once and passes without
            // running.
            if (OperatingSystem.IsWindows())
                return;
            // the .doc converter waits for a writer to the fifo: only the hard time-out stops it
            string fifo = Path.Combine(folder, "never.doc");
            // Opening a fifo for reading blocks until something opens it for writing, and nothing
            // in this test does.
            Process.Start("mkfifo", fifo).WaitForExit();
            using var host = new Host();
            // time-outs of 1 ms: the policy's floor, 2 s
            host.Send("enqueue", new PelteriaHostRequestDto { Uuid = "stuck", Url = "doc://" + fifo, TimeOut = 1, TimeOutPageDownload = 1, TimeOutFileDownload = 1 });
            var watch = Stopwatch.StartNew();
            // Waits first until the task is active, then until none is; the stopped task must
            // leave no response and take roughly 2 to 12 s.
            host.Collect((_, state) => state.HostActiveTasks == 1);
            var responses = host.Collect((_, state) => state.HostActiveTasks == 0);

            Assert.Empty(responses);
            Assert.InRange(watch.ElapsedMilliseconds, 1900, 12000);
            // The host's log file must hold the hard time-out line with the 2000 ms floor and this
            // request's uuid.
            Assert.Contains("PelteriaHost hard timeout after 2000ms; cancellation requested; uuid=stuck", File.ReadAllText(Logger.LoggerPelteriaHost.FileName));
        }

        public void Dispose()
        {
            // Cancelling first releases any /slow handler still waiting, before the listener
            // closes and the folder, fifo included, is deleted.
            slow.Cancel();
            server.Close();
            Directory.Delete(folder, true);
        }

        private async Task Serve()
        {
            // Each request is handled on its own task so that /slow does not hold up the others;
            // once the listener closes, GetContextAsync throws and the loop ends.
            while (server.IsListening)
            {
                var context = await server.GetContextAsync();
                _ = Task.Run(async () =>
                {
                    var response = context.Response;
                    switch (context.Request.Url!.AbsolutePath)
                    {
                        case "/redirect":
                            response.Redirect(baseUrl + "page");
                            break;
                        case "/a.docx":
                            response.ContentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                            response.OutputStream.Write(docx);
                            break;
                        case "/slow":
                            // When Dispose cancels the token the delay throws, so this path never
                            // reaches the Close below.
                            await Task.Delay(Timeout.Infinite, slow.Token);
                            break;
                        default:
                            response.ContentType = "text/html; charset=utf-8";
                            response.OutputStream.Write(Encoding.UTF8.GetBytes(Html));
                            break;
                    }
                    // Closing the response sends it; in the redirect case only the status and
                    // Location header are sent.
                    response.Close();
                });
            }
        }

        private static byte[] MakePdf(string text)
        {
            var builder = new PdfDocumentBuilder();
            // One line of Helvetica text on an A4 page, so the extracted text should be exactly
            // that line.
            builder.AddPage(PageSize.A4).AddText(text, 12, new PdfPoint(60, 750), builder.AddStandard14Font(Standard14Font.Helvetica));
            return builder.Build();
        }

        private static byte[] MakeDocx(string text)
        {
            var stream = new MemoryStream();
            // Disposing the document writes the package into the stream before ToArray reads it.
            using (var document = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text(text)))));
            }
            return stream.ToArray();
        }

        /// <summary>StartListening on a task, as Main calls it, and a client on its pipe.</summary>
        private sealed class Host : IDisposable
        {
            private readonly NamedPipeClientStream pipe;
            private readonly StreamReader reader;
            private readonly StreamWriter writer;

            /// <summary>
            /// Any limits are appended after the host argument and the pipe name as
            /// StartListening's arguments.
            /// </summary>
            public Host(params string[] limits)
            {
                string pipeName = "pelteria-test-" + Guid.NewGuid().ToString("N");
                // StartListening runs on a pool thread as the server end of the pipe, and Run
                // completes when it returns.
                Run = Task.Run(() => PelteriaHostSubProgramServer2.StartListening(new[] { PelteriaHostSubProgramServer2.HostArgument, pipeName }.Concat(limits).ToArray()));
                pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
                // Connect waits up to 10 s for the server side to create the pipe.
                pipe.Connect(10000);
                reader = new StreamReader(pipe);
                // AutoFlush and "\n" send each WriteLine at once as one complete command line.
                writer = new StreamWriter(pipe) { AutoFlush = true, NewLine = "\n" };
            }

            public Task Run { get; }

            /// <summary>
            /// Writes one JSON command line and blocks until one reply line is read; request and
            /// uuid stay null for commands that do not use them.
            /// </summary>
            public PelteriaHostResponseDto Send(string command, PelteriaHostRequestDto request = null, string uuid = null)
            {
                writer.WriteLine(JsonConvert.SerializeObject(new PelteriaHostCommandDto { Command = command, Request = request, Uuid = uuid }));
                return JsonConvert.DeserializeObject<PelteriaHostResponseDto>(reader.ReadLine());
            }

            /// <summary>Collects until the responses so far and the host's state fulfil the condition (60 s at most).</summary>
            public Dictionary<string, ResponseData> Collect(Func<Dictionary<string, ResponseData>, PelteriaHostResponseDto, bool> condition)
            {
                var responses = new Dictionary<string, ResponseData>();
                var watch = Stopwatch.StartNew();
                while (true)
                {
                    // Responses from each reply are merged by uuid, a later one replacing an
                    // earlier, and the reply itself carries host state such as HostActiveTasks.
                    var answer = Send("collect");
                    foreach (var (uuid, response) in answer.Responses)
                        responses[uuid] = response;
                    if (condition(responses, answer))
                        return responses;
                    // Fails after 60 s, listing the uuids gathered so far; otherwise it polls
                    // again after 100 ms.
                    Assert.True(watch.ElapsedMilliseconds < 60000, "Collected so far: " + string.Join(", ", responses.Keys));
                    Thread.Sleep(100);
                }
            }

            /// <summary>The client leaves: the host ends.</summary>
            public void Dispose()
            {
                pipe.Dispose();
                // Wait returns false without throwing if the host takes longer than 10 s to
                // finish.
                Run.Wait(10000);
            }
        }
    }
}

/*
 * Drives the analysis API end to end on an in-process test host. IndexDocuments writes documents
 * to a new temporary folder, points the settings at it and polls until the back end stops working.
 * RunAnalysis then posts the essay and polls the state until an event for that analysis arrives.
 * Both helpers poll api/analysis/state every 100 ms up to a cap and return without failing when
 * the cap runs out, so a slow run shows up only as a failed assertion afterwards. The tests check
 * the result, excluding a reference, listing from a second host, abort, comparison with a page and
 * refusal of a start without content.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.TestHost;
using Xunit;

namespace Program.Tests
{
    /// <summary>Analyses through the API: start, state, result, references, abort, list, compare.</summary>
    [Collection("Program")]
    public class AnalysisApiTests
    {
        /// <summary>
        /// Source is the document the essay copies from and Other shares no sentence with it. Essay
        /// puts Source's first sentence verbatim between two sentences of its own.
        /// </summary>
        private const string Source = "The industrial revolution began in Britain in the eighteenth century and changed the way goods were made. " +
                                      "Factories replaced workshops and steam engines powered the new machines of the textile mills.";
        private const string Other = "Volcanoes form where magma from the mantle reaches the surface of the earth through cracks in the crust.";
        /// <summary>
        /// Only one of the essay's three sentences is copied, which is why the first test expects a
        /// single passage and an overall share between 30 and 70 percent.
        /// </summary>
        private const string Essay = "My essay starts with my own words about history. " +
                                     "The industrial revolution began in Britain in the eighteenth century and changed the way goods were made. " +
                                     "Then I end it with more of my own thoughts on the matter.";

        /// <summary>
        /// The JsonDocument is never disposed, so the returned RootElement stays readable after the
        /// call.
        /// </summary>
        internal static async Task<JsonElement> Json(HttpClient client, string url)
        {
            return JsonDocument.Parse(await client.GetStringAsync(url)).RootElement;
        }

        /// <summary>Points the settings at a folder of the given documents, with the given sources on, and waits for its indexing.</summary>
        internal static async Task IndexDocuments(HttpClient client, Dictionary<string, string> documents, bool searchInternet = false, bool aiDetection = false)
        {
            // Each call makes a fresh temporary folder, so documents written by earlier calls are
            // not in it; the folder is not deleted afterwards.
            var folder = Directory.CreateTempSubdirectory("pelteria-docs").FullName;
            foreach (var document in documents)
                File.WriteAllText(Path.Combine(folder, document.Key), document.Value);
            // The settings are read, changed and posted back whole, so every setting not touched
            // here keeps its current value.
            var settings = await client.GetFromJsonAsync<Dictionary<string, object>>("api/settings");
            // given with its ending separator, as a folder picker may give it
            settings["LocalSearchIndexFolders"] = new[] { folder + Path.DirectorySeparatorChar };
            // Local folder search is switched on, while internet search and AI detection follow
            // the arguments and are off by default.
            settings["SearchLocalFolders"] = true;
            settings["SearchInternet"] = searchInternet;
            settings["EnableAIDetection"] = aiDetection;
            (await client.PostAsJsonAsync("api/settings", settings)).EnsureSuccessStatusCode();
            // Polls at most 300 times at 100 ms, about 30 s, while IsBackendWorking is true; if it
            // is still true then, the method returns anyway.
            for (int i = 0; i < 300 && (await Json(client, "api/analysis/state")).GetProperty("IsBackendWorking").GetBoolean(); i++)
                await Task.Delay(100);
        }

        internal static async Task<(string Uuid, JsonElement State)> RunAnalysis(HttpClient client, string content)
        {
            // The start response carries the AnalysisUuid that the loop below matches change
            // events against.
            var started = await (await client.PostAsJsonAsync("api/analysis/start", new { Content = content })).Content.ReadFromJsonAsync<JsonElement>();
            JsonElement state = default;
            // Up to 600 polls of 100 ms, about 60 s. The loop stops at the first state whose
            // ChangeEvents hold an InfoType 2 event with this uuid; otherwise the last state read
            // is kept.
            for (int i = 0; i < 600; i++)
            {
                await Task.Delay(100);
                state = await Json(client, "api/analysis/state");
                if (state.GetProperty("ChangeEvents").EnumerateArray().Any(e => e.GetProperty("InfoType").GetInt32() == 2 && e.GetProperty("AnalysisUuid").GetString() == started.GetProperty("AnalysisUuid").GetString()))
                    break;
            }
            // The returned state is the one in which that event was seen, or the last one polled.
            return (started.GetProperty("AnalysisUuid").GetString(), state);
        }

        /// <summary>
        /// Indexes the source and an unrelated document and analyses the essay. Only the copied
        /// file must be reported, with the copied sentence as its single passage. Excluding that
        /// reference must bring SuspicionsPercent to 0, and a second host must list the analysis.
        /// </summary>
        [Fact]
        public async Task Analysis_FindsTheCopiedDocument_AndExcludingItLowersThePercentage()
        {
            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            await IndexDocuments(client, new() { ["revolution.txt"] = Source, ["volcanoes.txt"] = Other });

            var (uuid, state) = await RunAnalysis(client, Essay);

            // AnalysisStatus arrives as a number and is cast to the program's
            // AnalysisExecutionStatus enum to compare it by name.
            Assert.Equal("Stopped", ((Pelteria.PlagiarismAnalyzer.AnalysisExecutionStatus)state.GetProperty("AnalysisStatus").GetInt32()).ToString());
            Assert.Contains(state.GetProperty("ChangeEvents").EnumerateArray(), e => e.GetProperty("InfoType").GetInt32() == 4 && e.GetProperty("Data").GetString() == "100");
            var result = await Json(client, "api/analysis/result?uuid=" + uuid);
            var source = Assert.Single(result.GetProperty("Sources").EnumerateArray());
            Assert.EndsWith("revolution.txt", source.GetProperty("Url").GetString());
            var passage = Assert.Single(source.GetProperty("Passages").EnumerateArray());
            Assert.StartsWith("The industrial revolution began in Britain", passage.GetProperty("Text").GetString());
            // Both the source's Percent and the overall SuspicionsPercent are checked by range,
            // not by exact value.
            Assert.True(source.GetProperty("Percent").GetDouble() > 20);
            double percent = result.GetProperty("SuspicionsPercent").GetDouble();
            Assert.InRange(percent, 30, 70);

            // ReferencesToUpdate is keyed by the string "1" and names the source by its Url; with
            // MustInclude false the next read of the result must give 0 percent.
            var update = new { AnalysisUuid = uuid, ReferencesToUpdate = new Dictionary<string, object> { ["1"] = new { Url = source.GetProperty("Url").GetString(), MustInclude = false } } };
            (await client.PutAsJsonAsync("api/analysis/result/references", update)).EnsureSuccessStatusCode();
            Assert.Equal(0, (await Json(client, "api/analysis/result?uuid=" + uuid)).GetProperty("SuspicionsPercent").GetDouble());

            // stored: listed by a restarted API too
            using var restarted = ApiHost.Start();
            var list = await Json(restarted.GetTestClient(), "api/analysis");
            Assert.Contains(list.EnumerateArray(), a => a.GetProperty("Uuid").GetString() == uuid && a.GetProperty("AnalysisStatus").GetInt32() == 5);
        }

        [Fact]
        public async Task Abort_StopsARunningAnalysis()
        {
            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            // Forty documents, each Other plus its index repeated 1500 times, are indexed before
            // the start. The abort is posted straight after start and before the start response
            // body is read.
            await IndexDocuments(client, Enumerable.Range(0, 40).ToDictionary(i => $"doc{i}.txt", i => string.Concat(Enumerable.Repeat(Other + " " + i, 1500))));

            var started = await client.PostAsJsonAsync("api/analysis/start", new { Content = Essay });
            (await client.PostAsync("api/analysis/abort", null)).EnsureSuccessStatusCode();
            // The uuid is read from the start response only after the abort has been sent.
            var uuid = (await started.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("AnalysisUuid").GetString();

            JsonElement state = default;
            // Up to 300 polls of 100 ms wait for AnalysisStatus 5. If it never comes, the message
            // assertion checks the last state polled.
            for (int i = 0; i < 300; i++)
            {
                await Task.Delay(100);
                state = await Json(client, "api/analysis/state");
                if (state.GetProperty("AnalysisStatus").GetInt32() == 5)
                    break;
            }
            Assert.Equal("Analysis aborted", state.GetProperty("StatusMessage").GetString());
            // the step that the abort cut short is not completed
            Assert.False(Pelteria.NetCore.AppSession.AnalysisSession.GetAnalysis(Guid.Parse(uuid)).LocalSearchCompleted);
        }

        /// <summary>
        /// The compare request carries only a page URL. The essay text it is compared with comes
        /// from the analysis RunAnalysis started just before, whose own result is not used.
        /// </summary>
        [Fact]
        public async Task Compare_GivesThePassagesTheStartedAnalysisSharesWithAPage()
        {
            var pages = Directory.CreateTempSubdirectory("pelteria-pages").FullName;
            File.WriteAllText(Path.Combine(pages, "history.html"), "<html><body><h1>History</h1><p>" + Source + "</p></body></html>");
            // The page server is given port 0, so the system picks a free port, read back through
            // server.Urls; the test reaches the temporary folder's page under /pages/.
            await using var server = PelteriaServer.StandIn.Build(new[] { "--urls", "http://127.0.0.1:0", "--pages", pages });
            await server.StartAsync();
            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            await RunAnalysis(client, Essay);

            var response = await client.PostAsJsonAsync("api/analysis/compare", new { Value = server.Urls.First() + "/pages/history.html" });

            var comparison = await response.Content.ReadFromJsonAsync<JsonElement>();
            Assert.Contains("The industrial revolution began in Britain", Assert.Single(comparison.GetProperty("Passages").EnumerateArray()).GetProperty("Text").GetString());
            Assert.True(comparison.GetProperty("Percent").GetDouble() > 20);
        }

        [Fact]
        public async Task Start_WithoutContent_IsRefused()
        {
            using var host = ApiHost.Start();

            // The body has FilePath but no Content, and the 400 answer must name the missing
            // Content field.
            var response = await host.GetTestClient().PostAsJsonAsync("api/analysis/start", new { FilePath = "x.txt" });

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("Content", await response.Content.ReadAsStringAsync());
        }
    }
}

using System.Net.Http.Json;
using Microsoft.AspNetCore.TestHost;
using Pelteria;
using Pelteria.NetCore;
using Pelteria.PlagiarismAnalyzer.SearchEngines;
using Xunit;

namespace Program.Tests
{
    /// <summary>An analysis with the internet and AI detection on, against the PelteriaServer stand-in.</summary>
    [Collection("Program")]
    public class WebSearchTests
    {
        private const string Copied = "Photosynthesis converts light energy into chemical energy stored in glucose molecules inside the chloroplasts.";

        [Fact]
        public async Task Analysis_FindsTheWebPageThatSharesAPassage_AndAsksForAIDetection()
        {
            var pages = Directory.CreateTempSubdirectory("pelteria-pages").FullName;
            File.WriteAllText(Path.Combine(pages, "biology.html"), "<html><body><p>In plants, " + Copied + "</p></body></html>");
            // the same words, in another order: found by the search, but no passage in common
            File.WriteAllText(Path.Combine(pages, "shuffled.html"), "<p>" + string.Join(" ", Copied.TrimEnd('.').Split(' ').Reverse()) + "</p>");
            await using var server = PelteriaServer.StandIn.Build(new[] { "--urls", "http://127.0.0.1:0", "--pages", pages });
            await server.StartAsync();
            string serverUrl = server.Urls.First();

            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            // a failing engine first: the other's results still count
            File.WriteAllText(Paths.Def.SearchEnginesConfigurationAppDataFile, $@"<engines>
  <engine name=""broken"" url=""{serverUrl}/nothing-here?q={{query}}"" resultLinkPattern=""href=&quot;(?&lt;url&gt;[^&quot;]+)"" />
  <engine name=""standin"" url=""{serverUrl}/search?q={{query}}"" resultLinkPattern=""&lt;a class=&quot;result&quot; href=&quot;(?&lt;url&gt;[^&quot;]+)&quot;"" />
</engines>");
            SEManager.LoadEnginesLibraries();
            // Reading first keeps every other setting as the program has it, because the POST
            // sends the whole dictionary back.
            var settings = await client.GetFromJsonAsync<Dictionary<string, object>>("api/settings");
            settings["SearchLocalFolders"] = false;
            settings["SearchInternet"] = true;
            settings["EnableAIDetection"] = true;
            settings["AIDetectionServiceUrl"] = serverUrl + "/ai-detection";
            (await client.PostAsJsonAsync("api/settings", settings)).EnsureSuccessStatusCode();

            var (uuid, state) = await AnalysisApiTests.RunAnalysis(client, "My own introduction comes first. " + Copied + " And my own conclusion comes last.");

            Assert.Contains(state.GetProperty("ChangeEvents").EnumerateArray(), e => e.GetProperty("InfoType").GetInt32() == 3 && e.GetProperty("Data").GetString() == "100");
            var result = await AnalysisApiTests.Json(client, "api/analysis/result?uuid=" + uuid);
            // A single source means the shuffled page, although it shares every word, must not be
            // listed.
            var source = Assert.Single(result.GetProperty("Sources").EnumerateArray());
            Assert.Equal(serverUrl + "/pages/biology.html", source.GetProperty("Url").GetString());
            Assert.Contains("chemical energy stored in glucose", Assert.Single(source.GetProperty("Passages").EnumerateArray()).GetProperty("Text").GetString());
            Assert.True(result.GetProperty("SuspicionsPercent").GetDouble() > 40);
            Assert.Equal(1, result.GetProperty("AIDetectionStatus").GetInt32());
            Assert.InRange(result.GetProperty("AIProbability").GetDouble(), 0, 1);
            // The analysis is also fetched from the session by its uuid, to check that both stages
            // set their completion flags.
            var analysis = AppSession.AnalysisSession.GetAnalysis(Guid.Parse(uuid));
            Assert.True(analysis.WebSearchCompleted);
            Assert.True(analysis.AICompleted);
        }

        [Fact]
        public void GetIndexFirstOccurrence_FindsAWordAtTheStartOfTheSentence()
        {
            // "search" sits at index 0 and "web" at 11. The earlier word is returned through the
            // out parameter, although "web" is listed first.
            Assert.Equal(0, UrlNormalizer.GetIndexFirstOccurrence("search the web", out var word, "web", "search"));
            Assert.Equal("search", word);
        }
    }
}

/*
 * Checks the program's start-up behaviour through its API in a test server: the served page and
 * Swagger document, the cross-origin rule, settings kept in the data file, activation against a
 * license server on loopback, closing, and the local full-text index following a watched folder.
 * Each test starts its own host through ApiHost.Start. Settings changes are checked both through
 * api/settings and directly in the XML file at Paths.Def.DataFileName.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelteria;
using Xunit;

namespace Program.Tests
{
    /// <summary>Start-up, settings, licence and close, through the API.</summary>
    [Collection("Program")]
    public class ApplicationApiTests
    {
        [Fact]
        public async Task Start_ServesThePageAndSwagger()
        {
            using var host = ApiHost.Start();
            var client = host.GetTestClient();

            // The page and the Swagger JSON are fetched as plain strings and only searched for a
            // marker text.
            Assert.Contains("Pelteria", await client.GetStringAsync("/"));
            Assert.Contains("api/settings", await client.GetStringAsync("/swagger/v1/swagger.json"));

            // the API answers the window's page (http://dist) across origins, and no other site
            foreach (var (origin, allowed) in new[] { ("http://dist", true), ("http://example.com", false) })
            {
                // A fresh request is made for each origin because the Origin header goes on the
                // message itself, leaving the client's default headers untouched.
                using var request = new HttpRequestMessage(HttpMethod.Get, "api/settings");
                request.Headers.Add("Origin", origin);
                var response = await client.SendAsync(request);
                // The expression is true only when the header is present with exactly that one
                // value, so a missing header counts as refused.
                Assert.Equal(allowed, response.Headers.TryGetValues("Access-Control-Allow-Origin", out var values) && values.Single() == origin);
            }
        }

        [Fact]
        public async Task Settings_AreSavedReadBackAndKeptInDataXml()
        {
            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            // The whole settings map is read and posted back with two switches changed.
            var settings = await client.GetFromJsonAsync<Dictionary<string, object>>("api/settings");
            settings["SearchInternet"] = true;
            settings["AutoupdateProxyList"] = true;

            (await client.PostAsJsonAsync("api/settings", settings)).EnsureSuccessStatusCode();
            (await client.PostAsJsonAsync("api/settings/language", new { Value = "pt" })).EnsureSuccessStatusCode();

            // The language is set through its own endpoint yet read back as Language among the
            // general settings.
            var read = await client.GetStringAsync("api/settings");
            Assert.Contains("\"SearchInternet\":true", read);
            Assert.Contains("\"Language\":\"pt\"", read);
            // Each changed value must appear in the data file as an XML element named after the
            // setting.
            var dataXml = File.ReadAllText(Paths.Def.DataFileName);
            Assert.Contains("<SearchInternet>true</SearchInternet>", dataXml);
            Assert.Contains("<AutoupdateProxyList>true</AutoupdateProxyList>", dataXml);
            Assert.Contains("<Language>pt</Language>", dataXml);
        }

        [Fact]
        public async Task Activation_IsRefusedByTheLicenseServerAndTheStatusSaysWhy()
        {
            // The license server listens on a system-chosen loopback port, and LicenseServerUrl is
            // pointed at its /license path through the settings.
            await using var licenseServer = PelteriaServer.StandIn.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await licenseServer.StartAsync();
            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            var settings = await client.GetFromJsonAsync<Dictionary<string, object>>("api/settings");
            settings["LicenseServerUrl"] = licenseServer.Urls.First() + "/license";
            (await client.PostAsJsonAsync("api/settings", settings)).EnsureSuccessStatusCode();

            (await client.PostAsJsonAsync("api/activation", new { SerialKey = "" })).EnsureSuccessStatusCode();
            // The POST succeeds even for an empty key; the outcome is only visible in the status
            // text that GET api/activation returns.
            Assert.Equal("Enter a serial key to activate Pelteria.", await client.GetFromJsonAsync<string>("api/activation"));

            (await client.PostAsJsonAsync("api/activation", new { SerialKey = "ABCD-1234" })).EnsureSuccessStatusCode();
            // The refused key must appear nowhere in the data file.
            Assert.StartsWith("Activation refused: This serial key is not valid", await client.GetFromJsonAsync<string>("api/activation"));
            Assert.DoesNotContain("ABCD-1234", File.ReadAllText(Paths.Def.DataFileName));
        }

        [Fact]
        public async Task Close_StopsTheApplication()
        {
            using var host = ApiHost.Start();
            // The lifetime is taken from the host's own services so that ApplicationStopping can
            // be checked after the close request.
            var lifetime = host.Services.GetRequiredService<IHostApplicationLifetime>();

            (await host.GetTestClient().PostAsync("api/application/close", null)).EnsureSuccessStatusCode();

            Assert.True(lifetime.ApplicationStopping.IsCancellationRequested);
        }

        [Fact]
        public async Task LocalIndex_IndexesAFileDroppedIntoAnIndexedFolder()
        {
            // The temporary folder with its subfolder becomes the only indexed folder. The file is
            // created only after that setting is saved, so the index has to pick up a file that
            // appears later.
            var folder = Directory.CreateTempSubdirectory("pelteria-index").FullName;
            var sub = Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName;
            using var host = ApiHost.Start();
            var client = host.GetTestClient();
            var settings = await client.GetFromJsonAsync<Dictionary<string, object>>("api/settings");
            settings["LocalSearchIndexFolders"] = new[] { folder };
            (await client.PostAsJsonAsync("api/settings", settings)).EnsureSuccessStatusCode();

            var file = Path.Combine(sub, "dropped.txt");
            File.WriteAllText(file, "a zebra of the index");
            // Indexed polls until the index holds exactly this one path for the word zebra.
            Assert.Equal(new[] { file }, await Indexed(file));

            // a renamed subfolder: its file under the new path only
            Directory.Move(sub, Path.Combine(folder, "renamed"));
            var moved = Path.Combine(folder, "renamed", "dropped.txt");
            // Because the list must equal the single new path, the old path must also be gone from
            // the index after the move.
            Assert.Equal(new[] { moved }, await Indexed(moved));

            // Polls the full-text SQLite database up to 100 times at 100 ms, about 10 s, with a
            // MATCH query on the documents table. It returns the last list read, so running out of
            // time shows up as a failed Assert.Equal in the caller.
            async Task<List<string>> Indexed(string expected)
            {
                var indexed = new List<string>();
                for (int i = 0; i < 100 && !indexed.SequenceEqual(new[] { expected }); i++)
                {
                    await Task.Delay(100);
                    indexed.Clear();
                    // A new connection is opened and disposed on every poll.
                    using var connection = new SqliteConnection("Data Source=" + Paths.Def.DefaultLocalFTSDatabase);
                    connection.Open();
                    using var command = connection.CreateCommand();
                    command.CommandText = "SELECT path FROM documents WHERE documents MATCH 'zebra'";
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                        indexed.Add(reader.GetString(0));
                }
                return indexed;
            }
        }
    }
}

using System.Net;
using System.Net.Sockets;
using Pelteria;
using Pelteria.Communication;
using Pelteria.Util;
using Xunit;

namespace Program.Tests
{
    [Collection("Program")]
    public class ProxyTests
    {
        [Fact]
        public async Task ProxyList_IsFetchedFromTheSettingsUrls_AndOnlyTheProxiesThatAnswerWork()
        {
            var open = new TcpListener(IPAddress.Loopback, 0);
            open.Start();
            // A listener that is started and then stopped leaves a loopback port that was just
            // free and now refuses connections, which gives a proxy entry that cannot answer.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            string working = "127.0.0.1:" + ((IPEndPoint)open.LocalEndpoint).Port;
            var pages = Directory.CreateTempSubdirectory("pelteria-proxies").FullName;
            File.WriteAllText(Path.Combine(pages, "proxies.txt"), $"{working}\nnot a proxy\n127.0.0.1:{((IPEndPoint)closed.LocalEndpoint).Port}\n");
            await using var server = PelteriaServer.StandIn.Build(new[] { "--urls", "http://127.0.0.1:0", "--pages", pages });
            await server.StartAsync();
            ApiHost.Start().Dispose();
            GlobalParameters.Config.ProxyListUrls = new List<string> { server.Urls.First() + "/pages/proxies.txt" };

            ProxyListManager.Def.ProxyScraper.UpdateProxiesFromWeb(onlyIfCurrentListIsOld: false);
            ProxyListManager.Def.ProxyTester.RunTestsBackground(ProxyTester.CanRunProxyTestsBackgroundForPelteriaDesktop);

            // The tester runs in the background, so this polls up to 100 times at 100 ms, about
            // ten seconds, and stops early once any proxy is marked working.
            for (int i = 0; i < 100 && ProxyListManager.Def.WorkingProxies.Count == 0; i++)
                await Task.Delay(100);
            Assert.Equal(new[] { working }, ProxyListManager.Def.WorkingProxies.Select(p => p.Server));
            open.Stop();

            // a list fetched today is not fetched again when only an old one must be
            File.WriteAllText(Path.Combine(pages, "newer.txt"), "127.0.0.1:9\n");
            GlobalParameters.Config.ProxyListUrls = new List<string> { server.Urls.First() + "/pages/newer.txt" };
            ProxyListManager.Def.ProxyScraper.UpdateProxiesFromWeb(onlyIfCurrentListIsOld: true);
            Assert.DoesNotContain("127.0.0.1:9\n", File.ReadAllText(Path.Combine(Paths.Def.PelteriaDataFolderUser, "proxies.txt")));
        }
    }
}

using Pelteria.Diagnostics;
using Pelteria.Util;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Pelteria.Communication
{
    /// <summary>The list of proxies (host:port, one a line, in proxies.txt of the user's data folder) and the ones that answer.</summary>
    public class ProxyListManager
    {
        public static ProxyListManager Def { get; } = new ProxyListManager();

        public ProxyScraper ProxyScraper { get; } = new ProxyScraper();
        public ProxyTester ProxyTester { get; } = new ProxyTester();

        internal static string ProxyListFile => Path.Combine(Paths.Def.PelteriaDataFolderUser, "proxies.txt");

        /// <summary>
        /// Replaced as a whole by ProxyTester when a test run completes.
        /// </summary>
        internal List<ProxyData> WorkingProxies { get; set; } = new List<ProxyData>();

        internal static List<ProxyData> ReadProxyList()
        {
            if (!File.Exists(ProxyListFile))
                return new List<ProxyData>();
            // Only lines with a colon count. Each is trimmed; the port is not checked here.
            return File.ReadAllLines(ProxyListFile).Where(l => l.Contains(':')).Select(l => new ProxyData() { Server = l.Trim() }).ToList();
        }
    }

    /// <summary>Fetches the proxy lists whose URLs the settings hold (ProxyListUrls, empty by default).</summary>
    public class ProxyScraper
    {
        /// <summary>
        /// host:port with a 2 to 5 digit port; the trailing \b keeps a longer digit run from
        /// matching in part.
        /// </summary>
        private static readonly Regex ProxyAddress = new Regex(@"\b([\w.-]+):(\d{2,5})\b");

        public void UpdateProxiesFromWeb(bool onlyIfCurrentListIsOld)
        {
            // Skipped only when an old list was asked for and the file was written within the last
            // day.
            if (onlyIfCurrentListIsOld && File.Exists(ProxyListManager.ProxyListFile)
                && File.GetLastWriteTimeUtc(ProxyListManager.ProxyListFile) > DateTime.UtcNow.AddDays(-1))
                return;

            using var http = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };
            // A set, so a proxy found in several lists is written once.
            var proxies = new HashSet<string>();
            foreach (var url in GlobalParameters.Config.ProxyListUrls)
            {
                try
                {
                    foreach (Match m in ProxyAddress.Matches(http.GetStringAsync(url).Result))
                        proxies.Add(m.Value);
                }
                catch (Exception e)
                {
                    Logger.Log("Proxy list not read: " + url + ": " + e.Message);
                }
            }
            // No proxies found, for instance when every list failed, leaves the last file in
            // place.
            if (proxies.Count > 0)
                File.WriteAllLines(ProxyListManager.ProxyListFile, proxies);
        }
    }

    /// <summary>Tests in the background which proxies of the list accept a connection.</summary>
    public class ProxyTester
    {
        public static bool CanRunProxyTestsBackgroundForPelteriaDesktop()
        {
            return !GlobalParameters.IsExitingApplication && !AppLifetime.Token.IsCancellationRequested;
        }

        public void RunTestsBackground(Func<bool> canRun)
        {
            Task.Run(() =>
            {
                var proxies = ProxyListManager.ReadProxyList();
                var working = new List<ProxyData>();
                foreach (var proxy in proxies)
                {
                    // Checked before each proxy; a stopped run ends without replacing
                    // WorkingProxies.
                    if (!canRun())
                        return;
                    if (Answers(proxy))
                        working.Add(proxy);
                }
                // Assigned once, never filled in place, so readers see either the old list or the
                // new one.
                ProxyListManager.Def.WorkingProxies = working;
                if (proxies.Count > 0)
                {
                    SystemStatus.SetStatus(StatusItem.Proxy, working.Count > 0 ? StatusLevel.Info : StatusLevel.Warning,
                        $"{working.Count} of {proxies.Count} proxies answer");
                }
            });
        }

        private static bool Answers(ProxyData proxy)
        {
            var parts = proxy.Server.Split(':');
            try
            {
                using var client = new TcpClient();
                // Must connect within 3000 ms. A line with no number after the colon fails
                // int.Parse and counts as not answering.
                return client.ConnectAsync(parts[0], int.Parse(parts[1])).Wait(3000) && client.Connected;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

/*
 * Defines the messages exchanged with the host sub-program: a command wraps an optional request or
 * id, and the response carries the completed results along with counters for the host's queue and
 * CEF. The request DTO turns into the communication layer's types in two parts: ToRequestData
 * gives the HTTP request with its time-outs and selectors, and GetProxy gives the session proxy
 * with its credentials. The config DTO carries an extension-to-extractor map.
 */
using Pelteria.Communication;

namespace Pelteria.HostServices
{
    /// <summary>A request to the host sub-program: the fields of SelmeRex.Protocol.HostRequest and its id.</summary>
    public class PelteriaHostRequestDto
    {
        public string? Uuid { get; set; }
        public string Url { get; set; } = string.Empty;
        public string? ProxyServer { get; set; }
        public string? ProxyUserName { get; set; }
        public string? ProxyPassword { get; set; }
        public string? ProxyDomain { get; set; }
        public bool ProxyUseSystemSettings { get; set; }
        public bool ProxyUseDefaultCredentials { get; set; }
        public bool ProxyUseNetworkCredentials { get; set; }
        public string? ProxyServerForRequest { get; set; }
        public int MaxDownloadSize { get; set; }
        public int TimeOutFileDownload { get; set; }
        public int TimeOut { get; set; }
        public int TimeOutPageDownload { get; set; }
        public string? SelectorQueryField { get; set; }
        public string? SelectorSearchBtn { get; set; }
        public string? SelectorFormSubmit { get; set; }
        public string? SelectorConsentButton { get; set; }
        public string? QueryText { get; set; }
        public string? ExtraData { get; set; }
        public string? WaitForString { get; set; }

        /// <summary>
        /// The method is always GET. Uuid, ExtraData and all fields whose names begin with Proxy
        /// except ProxyServerForRequest are not copied here; the proxy settings go through
        /// GetProxy.
        /// </summary>
        public RequestData ToRequestData()
        {
            return new RequestData(TimeOut, TimeOutFileDownload, TimeOutPageDownload, MaxDownloadSize)
            {
                Method = HttpMethod.Get,
                Url = Url,
                waitForString = WaitForString ?? "",
                proxyForRequest = string.IsNullOrEmpty(ProxyServerForRequest) ? null : new ProxyData() { Server = ProxyServerForRequest },
                SelectorQueryField = SelectorQueryField,
                SelectorSearchBtn = SelectorSearchBtn,
                SelectorFormSubmit = SelectorFormSubmit,
                SelectorConsentButton = SelectorConsentButton,
                QueryText = QueryText
            };
        }

        public ProxyData? GetProxy()
        {
            // Returns null only when there is no server and the system settings are not used; with
            // ProxyUseSystemSettings true, a ProxyData is built even when ProxyServer is null or
            // empty.
            if (string.IsNullOrEmpty(ProxyServer) && !ProxyUseSystemSettings)
                return null;

            return new ProxyData()
            {
                Server = ProxyServer,
                UserName = ProxyUserName,
                Password = ProxyPassword,
                Domain = ProxyDomain,
                UseSystemSettings = ProxyUseSystemSettings,
                UseDefaultCredentials = ProxyUseDefaultCredentials,
                UseNetworkCredentials = ProxyUseNetworkCredentials
            };
        }
    }

    /// <summary>The host's answer: the completed responses by request id, and the state of its queue and of CEF.</summary>
    public class PelteriaHostResponseDto
    {
        public string? Uuid { get; set; }
        public string? Error { get; set; }
        /// <summary>
        /// Keyed by request id; a value may be null.
        /// </summary>
        public Dictionary<string, ResponseData?>? Responses { get; set; }
        /// <summary>
        /// The completion time of each response as UTC ticks, keyed by the same ids as Responses.
        /// </summary>
        public Dictionary<string, long>? ResponseCompletedUtcTicks { get; set; }
        public bool TerminateHostAfterResponse { get; set; }
        public int CntCefLock { get; set; }
        public int CntCefIdleWorkers { get; set; }
        public bool CefIsBusy { get; set; }
        public bool CefHasIdleWorkersForProxySearch { get; set; }
        public int HostQueueDepth { get; set; }
        public int HostQueueDepthMax { get; set; }
        public int HostQueueRejectedTotal { get; set; }
        public int HostQueuePurgedCanceledTotal { get; set; }
        public int HostActiveTasks { get; set; }
        public int HostMaxConcurrentTasks { get; set; }
        public int HostMaxQueuedTasks { get; set; }
    }

    /// <summary>A message to the host sub-program (one line of JSON): Command "enqueue" with Request, "collect", "cancel" with Uuid, or "end".</summary>
    public class PelteriaHostCommandDto
    {
        public string Command { get; set; } = string.Empty;
        public PelteriaHostRequestDto? Request { get; set; }
        public string? Uuid { get; set; }
    }

    /// <summary>The host's configuration (config://): which text extractor serves which file extension.</summary>
    public class PelteriaHostConfigDto
    {
        /// <summary>
        /// A config that omits this field keeps the empty map instead of null.
        /// </summary>
        public Dictionary<string, string> CustomTextExtractors { get; set; } = new Dictionary<string, string>();
    }
}

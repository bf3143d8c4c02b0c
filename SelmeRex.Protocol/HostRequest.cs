/*
 * Holds settings for a host request: URL, proxy options, size and timeout limits, page selectors,
 * query text, extra data and a string to wait for.
 */
namespace SelmeRex.Protocol;

public sealed class HostRequest
{
    public string? Url { get; set; }

    public string? ProxyServer { get; set; }

    public string? ProxyUserName { get; set; }

    public string? ProxyPassword { get; set; }

    public string? ProxyDomain { get; set; }

    public bool ProxyUseSystemSettings { get; set; }

    public bool ProxyUseDefaultCredentials { get; set; }

    public bool ProxyUseNetworkCredentials { get; set; }

    public string? ProxyServerForRequest { get; set; }

    /// <summary>
    /// Unlike in HttpRequestRequest and ExtractUrlTextRequest, these limit and timeout properties
    /// have no initializer, so each stays 0 unless set.
    /// </summary>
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
}

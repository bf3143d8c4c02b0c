/*
 * Describes a URL to fetch for text extraction, with proxy, timeout, TLS, redirect and header
 * settings whose defaults match HttpRequestRequest.
 */
namespace SelmeRex.Protocol;

public sealed class ExtractUrlTextRequest
{
    public string Url { get; set; } = string.Empty;

    public string? ProxyServer { get; set; }

    public string? ProxyUserName { get; set; }

    public string? ProxyPassword { get; set; }

    public string? ProxyDomain { get; set; }

    public bool ProxyUseSystemSettings { get; set; }

    public bool ProxyUseDefaultCredentials { get; set; }

    public bool ProxyUseNetworkCredentials { get; set; }

    /// <summary>
    /// 104857600 is 100 × 1024 × 1024.
    /// </summary>
    public int MaxDownloadSize { get; set; } = 104857600;

    /// <summary>
    /// 3 * 60 * 1000 evaluates to 180000, and the two timeouts below default to 30000.
    /// </summary>
    public int TimeOutFileDownload { get; set; } = 3 * 60 * 1000;

    public int TimeOut { get; set; } = 30 * 1000;

    public int TimeOutPageDownload { get; set; } = 30 * 1000;

    public bool IgnoreTlsErrors { get; set; }

    /// <summary>
    /// An instance that never sets this keeps true, not the bool default of false.
    /// </summary>
    public bool AllowAutoRedirect { get; set; } = true;

    public string? UserAgent { get; set; }

    public string? Referer { get; set; }

    public string? DownloadDirectory { get; set; }

    public HostContentType? ExpectedContentType { get; set; }

    public int TextLengthLimit { get; set; } = 3000000;
}

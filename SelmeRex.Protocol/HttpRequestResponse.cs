/*
 * Reports one HTTP request: success, result kind, final URL, an optional error, nullable HTML
 * text, plain text and downloaded file path, plus status code, content type, byte count and
 * elapsed time.
 */
namespace SelmeRex.Protocol;

public sealed class HttpRequestResponse
{
    public bool Success { get; set; }

    public HttpRequestResultKind ResultKind { get; set; }

    public string FinalUrl { get; set; } = string.Empty;

    public HostError? Error { get; set; }

    public string? HtmlContent { get; set; }

    public string? TextContent { get; set; }

    public string? DownloadedFilePath { get; set; }

    public int StatusCode { get; set; }

    public HostContentType? ContentType { get; set; }

    public string? ContentTypeRaw { get; set; }

    public long BytesReceived { get; set; }

    public long ElapsedMs { get; set; }
}

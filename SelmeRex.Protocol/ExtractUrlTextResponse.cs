/*
 * Reports one URL text extraction: success, the final URL, the text, a status code, the content
 * type, the byte count, the elapsed time and an optional error.
 */
namespace SelmeRex.Protocol;

public sealed class ExtractUrlTextResponse
{
    public bool Success { get; set; }

    public string FinalUrl { get; set; } = string.Empty;

    public string? Content { get; set; }

    public int StatusCode { get; set; }

    public HostContentType? ContentType { get; set; }

    public long BytesReceived { get; set; }

    public long ElapsedMs { get; set; }

    public HostError? Error { get; set; }
}

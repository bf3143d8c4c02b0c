/*
 * Reports one file text extraction: a success flag, the file path, the text in Content, the
 * elapsed time and an optional error.
 */
namespace SelmeRex.Protocol;

public sealed class ExtractFileTextResponse
{
    public bool Success { get; set; }

    public string FilePath { get; set; } = string.Empty;

    public string? Content { get; set; }

    public HostContentType? ExpectedContentType { get; set; }

    public long ElapsedMs { get; set; }

    public HostError? Error { get; set; }
}

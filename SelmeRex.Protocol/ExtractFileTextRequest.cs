/*
 * Names a file to extract text from, with an optional expected content type and a text length
 * limit.
 */
namespace SelmeRex.Protocol;

public sealed class ExtractFileTextRequest
{
    public string FilePath { get; set; } = string.Empty;

    public HostContentType? ExpectedContentType { get; set; }

    public int TextLengthLimit { get; set; } = 3000000;
}

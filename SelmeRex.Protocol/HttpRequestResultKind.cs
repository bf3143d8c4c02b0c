namespace SelmeRex.Protocol;

/// <summary>
/// What an HTTP request gave back: a page's HTML, plain text, or a file that was downloaded.
/// </summary>
public enum HttpRequestResultKind
{
    Html,
    Text,
    DownloadedFile
}

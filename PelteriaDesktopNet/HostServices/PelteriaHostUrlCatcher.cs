/*
 * Gets the text behind a URL. The request goes through a new CEF server or through the shared HTTP
 * requester, and an error response is returned unchanged. A document response is written to a
 * temporary file whose extension comes from its content type. The file is read by the extractor
 * that TextExtractorSettingsLoader maps to that extension, then deleted. HTML responses are
 * stripped of their tags, and other content types are returned as they came.
 */
using Pelteria.Communication;
using Pelteria.Diagnostics;
using Pelteria.DocumentParser;

namespace Pelteria.HostServices
{
    /// <summary>
    /// The text at a URL (urlextract://): a page's text (HTML without its tags), or a document's (pdf, doc, docx, odt, rtf; an octet-stream
    /// by the URL's extension) through the extractor that TextExtractorSettingsLoader maps to its extension: the download is saved to
    /// a temporary file with that extension, read, and deleted.
    /// </summary>
    internal class PelteriaHostUrlCatcher
    {
        /// <summary>
        /// Maps the content types that have an extension. Its values are also the only extensions
        /// accepted for an octet-stream response.
        /// </summary>
        private static readonly Dictionary<ContentTypes, string> ExtensionByContentType = new Dictionary<ContentTypes, string>()
        {
            [ContentTypes.ApplicationPdf] = ".pdf",
            [ContentTypes.MSWord] = ".doc",
            [ContentTypes.RTF] = ".rtf",
            [ContentTypes.OpenDocument] = ".odt",
            [ContentTypes.OpenXmlDocument] = ".docx"
        };

        private readonly PelteriaHostHttpRequester httpRequester;
        private readonly Logger logger;
        private readonly CrashMarker crashMarker;

        public PelteriaHostUrlCatcher(PelteriaHostHttpRequester httpRequester, Logger logger, CrashMarker crashMarker)
        {
            this.httpRequester = httpRequester;
            this.logger = logger;
            this.crashMarker = crashMarker;
        }

        public ResponseData GetStringFromUrl(PelteriaHostRequestDto request, CancellationToken cancellationToken, bool useCef)
        {
            // A new CEF server is created for each call; the HTTP requester is shared.
            ResponseData response = useCef
                ? new PelteriaHostCefServer(logger, crashMarker).DoRequest(request, cancellationToken)
                : httpRequester.DoRequest(request, cancellationToken);
            if (response.HasError)
                return response;

            if (response is DocumentResponseData document)
            {
                // The redirect URL is preferred, so an octet-stream's extension comes from the
                // final location.
                string extension = GetExtension(document.ReturnContentType, response.RedirectUrl ?? request.Url)
                    ?? throw new NotSupportedException($"No text extractor for {document.ReturnContentType} URL: {request.Url}");
                // The "N" format gives 32 hex digits with no dashes. The extension is kept so that
                // GetExtractor can choose the extractor by it.
                string path = Path.Combine(Path.GetTempPath(), "pelteria-" + Guid.NewGuid().ToString("N") + extension);
                try
                {
                    File.WriteAllBytes(path, document.Content);
                    // The bytes are released once they are on disk; after this, the response
                    // carries the extracted text instead of the content.
                    document.Content = Array.Empty<byte>();
                    response.Data = TextExtractorSettingsLoader.GetExtractor(path)(path, cancellationToken);
                }
                finally
                {
                    // The file is deleted even when extraction throws or is cancelled.
                    File.Delete(path);
                }
            }
            else if (response.ReturnContentType == ContentTypes.TextHtml)
            {
                // A null body is treated as empty text.
                response.Data = FileTextExtractor.HtmlToText(response.Data ?? "");
            }
            return response;
        }

        private static string? GetExtension(ContentTypes contentType, string url)
        {
            if (ExtensionByContentType.TryGetValue(contentType, out var extension))
                return extension;

            if (contentType == ContentTypes.OctetStream && Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                // AbsolutePath leaves out the query, and the result is lower-cased: a path ending
                // in /files/Report.PDF, followed by a query string, gives ".pdf", which is
                // accepted; ".zip" is not in the map, so the result is null.
                extension = Path.GetExtension(uri.AbsolutePath).ToLowerInvariant();
                if (ExtensionByContentType.ContainsValue(extension))
                    return extension;
            }
            return null;
        }
    }
}

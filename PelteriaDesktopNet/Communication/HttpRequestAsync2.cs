using Pelteria.Cef;
using Pelteria.Diagnostics;
using System.Net;
using System.Text;

namespace Pelteria.Communication
{
    /// <summary>
    /// One HTTP request through HttpClient, with the request's limits:
    /// TimeOut for the connection and the response's headers, then TimeOutPageDownload (a page: html, text) or
    /// TimeOutFileDownload (a document: pdf, office, rtf, odt, octet-stream) for its body; MaxDownloadSize bytes of body at most
    /// (a page is cut there, a document larger than that is an error). A limit of 0 or less is not set: the Default* below stand for it.
    /// Redirects are followed; RedirectUrl is the final URL when it differs from the request's.
    /// Data is a page's text; a document's bytes are in DocumentResponseData.Content instead.
    /// A failure (no answer, time-out, an HTTP error status) is in Erro; StatusCode is the server's, 0 when none answered.
    /// </summary>
    public class HttpRequestAsync2 : IDisposable
    {
        /// <summary>
        /// Time-outs in milliseconds; DefaultMaxDownloadSize in bytes.
        /// </summary>
        internal const int DefaultTimeOut = 30000;
        internal const int DefaultTimeOutPageDownload = 20000;
        internal const int DefaultTimeOutFileDownload = 60000;
        internal const int DefaultMaxDownloadSize = 600000;

        private readonly Logger logger;

        /// <summary>
        /// Without the provider, GetEncoding throws for such names and Decode falls back to UTF-8.
        /// </summary>
        static HttpRequestAsync2()
        {
            // pages in windows-1252 and other code pages
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public HttpRequestAsync2(Logger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// A value of 0 or less means not set: OrDefault(0, 30000) is 30000, OrDefault(5000, 30000)
        /// is 5000.
        /// </summary>
        internal static int OrDefault(int value, int defaultValue) => value > 0 ? value : defaultValue;

        internal static bool IsDocument(ContentTypes contentType) => contentType != ContentTypes.TextHtml && contentType != ContentTypes.TextPlain;

        public ResponseData DoRequest(RequestData request, CancellationToken cancellationToken, ProxyData? proxy)
        {
            // Stays 0 when no headers arrived, so a failure before the answer reports StatusCode
            // 0.
            var status = (HttpStatusCode)0;
            // stage and limit are switched once the headers are in, so a time-out message names
            // what was awaited and with which limit.
            string stage = "the answer";
            int limit = OrDefault(request.TimeOut, DefaultTimeOut);
            try
            {
                using var handler = new SocketsHttpHandler()
                {
                    AutomaticDecompression = DecompressionMethods.All,
                    AllowAutoRedirect = true
                };
                SetProxy(handler, request.proxyForRequest ?? proxy);
                // HttpClient's own time-out is off; the two linked token sources set the limits
                // instead.
                using var client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                using var message = new HttpRequestMessage(request.Method ?? HttpMethod.Get, request.Url);
                if (!string.IsNullOrEmpty(request.UserAgent))
                    message.Headers.TryAddWithoutValidation("User-Agent", request.UserAgent);
                if (!string.IsNullOrEmpty(request.Referer))
                    message.Headers.TryAddWithoutValidation("Referer", request.Referer);

                using var headersTimeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                headersTimeout.CancelAfter(limit);
                // ResponseHeadersRead returns once the headers are in, so the body is read later
                // under its own limit.
                using var response = client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, headersTimeout.Token).GetAwaiter().GetResult();
                status = response.StatusCode;

                var contentType = ResponseData.ParseContentType(response.Content.Headers.ContentType?.MediaType ?? "");
                bool isDocument = IsDocument(contentType);
                stage = isDocument ? "the file" : "the page";
                limit = isDocument ? OrDefault(request.TimeOutFileDownload, DefaultTimeOutFileDownload) : OrDefault(request.TimeOutPageDownload, DefaultTimeOutPageDownload);
                int maxSize = OrDefault(request.MaxDownloadSize, DefaultMaxDownloadSize);
                // The body's limit counts from here, not from the start of the request.
                using var bodyTimeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                bodyTimeout.CancelAfter(limit);
                byte[] body = ReadBody(response.Content, maxSize, bodyTimeout.Token, out bool tooLarge);

                var responseData = isDocument ? new DocumentResponseData() { Content = body } : new ResponseData();
                responseData.StatusCode = status;
                responseData.ReturnContentType = contentType;
                responseData.TotalBytesReceived = body.Length;
                responseData.UserAgentUsed = request.UserAgent;
                // Charset comes from the Content-Type header; Decode falls back to UTF-8.
                responseData.Data = isDocument ? "" : Decode(body, response.Content.Headers.ContentType?.CharSet);
                responseData.Erro = "";
                Uri? finalUri = response.RequestMessage?.RequestUri;
                // Compares normalized forms, so a URL that differs from the final one only in
                // formatting is not a redirect.
                if (finalUri != null && finalUri.ToString() != new Uri(request.Url).ToString())
                    responseData.RedirectUrl = finalUri.ToString();
                // An error status still returns the body that was read. A page cut at maxSize is
                // no error; a document cut there is.
                if (!response.IsSuccessStatusCode)
                    responseData.Erro = $"HTTP {(int)status} ({response.ReasonPhrase})";
                else if (isDocument && tooLarge)
                    responseData.Erro = $"The file is larger than MaxDownloadSize ({maxSize} bytes)";
                return responseData;
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                // Cancelled by a time-out, not by the caller, so this is reported as a failure
                // rather than thrown.
                return Failure($"Time-out: {stage} did not come within {limit} ms", status);
            }
            catch (OperationCanceledException)
            {
                // The caller's own cancellation goes back to the caller.
                throw;
            }
            catch (Exception ex)
            {
                return Failure(ex.Message, status);
            }
        }

        private ResponseData Failure(string message, HttpStatusCode status)
        {
            logger?.Log("HttpRequestAsync2: " + message, LogLevel.Debug);
            return new ResponseData("", message, status);
        }

        /// <summary>The body, maxSize bytes at most: reading stops there (tooLarge: there was more).</summary>
        private static byte[] ReadBody(HttpContent content, int maxSize, CancellationToken cancellationToken, out bool tooLarge)
        {
            using var stream = content.ReadAsStreamAsync(cancellationToken).GetAwaiter().GetResult();
            var body = new MemoryStream();
            var buffer = new byte[81920];
            tooLarge = false;
            int read;
            while ((read = stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).GetAwaiter().GetResult()) > 0)
            {
                // Example: maxSize 100000 with reads of 81920. The second read writes 18080 bytes
                // and sets tooLarge. A body of exactly maxSize ends on a zero read and is not
                // tooLarge.
                int room = maxSize - (int)body.Length;
                body.Write(buffer, 0, Math.Min(read, room));
                if (read > room)
                {
                    tooLarge = true;
                    break;
                }
            }
            return body.ToArray();
        }

        private static string Decode(byte[] body, string? charset)
        {
            // An unknown charset name leaves UTF-8. A byte order mark in the body overrides either
            // encoding.
            Encoding encoding = Encoding.UTF8;
            try
            {
                if (!string.IsNullOrEmpty(charset))
                    encoding = Encoding.GetEncoding(charset.Trim('"'));
            }
            catch (ArgumentException)
            {
            }
            using var reader = new StreamReader(new MemoryStream(body), encoding, true);
            return reader.ReadToEnd();
        }

        /// <summary>No proxy data: no proxy. A server (host:port): that proxy, with the user's credentials or the default ones. Else the system's.</summary>
        private static void SetProxy(SocketsHttpHandler handler, ProxyData? proxy)
        {
            // UseProxy false also bypasses the system proxy settings.
            if (proxy == null)
            {
                handler.UseProxy = false;
                return;
            }

            ICredentials? credentials = null;
            // UseDefaultCredentials wins over a user name.
            if (proxy.UseDefaultCredentials)
                credentials = CredentialCache.DefaultCredentials;
            else if (!string.IsNullOrEmpty(proxy.UserName))
                credentials = new NetworkCredential(proxy.UserName, proxy.Password, proxy.Domain);

            // Without a server the handler keeps the system proxy, and these credentials go to it.
            if (!string.IsNullOrEmpty(proxy.Server))
                handler.Proxy = new WebProxy(proxy.Server) { Credentials = credentials };
            else
                handler.DefaultProxyCredentials = credentials;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The answer to a request for a document: its bytes, for the caller that extracts its text (Data stays empty).</summary>
    internal class DocumentResponseData : ResponseData
    {
        /// <summary>
        /// Never null; empty until a body is set.
        /// </summary>
        internal byte[] Content { get; set; } = Array.Empty<byte>();
    }

    public enum FetchModes
    {
        Default,
        ForceUseCef
    }

    /// <summary>
    /// A request by its mode: Default through HttpRequestAsync2; ForceUseCef through a CEF browser (CefManager.LoadPage), which gives back
    /// the page's HTML within TimeOut + TimeOutPageDownload.
    /// </summary>
    public class HttpRequester
    {
        private readonly FetchModes fetchMode;
        private readonly CancellationToken cancellationToken;
        private readonly ProxyData? proxy;
        private readonly Logger logger;
        private readonly CrashMarker crashMarker;

        public HttpRequester(FetchModes fetchMode, CancellationToken cancellationToken, ProxyData? proxy, Logger logger, CrashMarker crashMarker)
        {
            this.fetchMode = fetchMode;
            this.cancellationToken = cancellationToken;
            this.proxy = proxy;
            this.logger = logger;
            this.crashMarker = crashMarker;
        }

        public ResponseData DoRequest(RequestData request)
        {
            // Default goes through HttpClient; every other mode loads through CEF.
            if (fetchMode == FetchModes.Default)
            {
                using var httpRequest = new HttpRequestAsync2(logger);
                return httpRequest.DoRequest(request, cancellationToken, proxy);
            }

            // The browser gets both limits as one: with the defaults, 30000 + 20000 = 50000 ms.
            int timeout = HttpRequestAsync2.OrDefault(request.TimeOut, HttpRequestAsync2.DefaultTimeOut)
                + HttpRequestAsync2.OrDefault(request.TimeOutPageDownload, HttpRequestAsync2.DefaultTimeOutPageDownload);
            // The scope's Dispose marks the slot terminated and frees it, even when LoadPage
            // throws.
            using var scope = crashMarker.BeginScope("cef " + request.Url);
            try
            {
                string html = CefManager.LoadPage(request.Url, request.UserAgent, timeout, cancellationToken);
                return new ResponseData(html, "")
                {
                    ReturnContentType = ContentTypes.TextHtml,
                    TotalBytesReceived = Encoding.UTF8.GetByteCount(html),
                    UserAgentUsed = request.UserAgent
                };
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Only the caller's cancellation is thrown; any other cancellation becomes an
                // error response.
                throw;
            }
            catch (Exception ex)
            {
                // Task.Wait and Result wrap the task's exception in an AggregateException; the
                // inner one carries the readable message.
                var error = (ex as AggregateException)?.InnerException ?? ex;
                logger?.Log("HttpRequester (CEF): " + request.Url + ": " + error.Message, LogLevel.Debug);
                return new ResponseData("", error.Message, (HttpStatusCode)0);
            }
        }
    }
}

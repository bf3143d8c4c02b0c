/*
 * Holds the outcome of a request: body text, error text, status code, redirect details, received
 * cookies and byte count. It also maps a Content-Type header value to a ContentTypes category. The
 * parameterless constructor and the Newtonsoft JsonIgnore on the cookie collection let instances
 * round-trip through JSON without the cookies. An instance counts as failed whenever Erro holds
 * non-empty text, whatever StatusCode says.
 */
using Newtonsoft.Json;
using System.Net;
using System.Reflection;

#nullable disable

namespace Pelteria.Communication
{
    [Obfuscation(Exclude = true)]
    public class ResponseData
    {
        [Obfuscation(Exclude = true)]
        public ContentTypes ReturnContentType { get; set; } 

        /// <summary>
        /// Matches by case-sensitive substring and the first hit wins, so check order decides
        /// overlaps. "text/html; charset=utf-8" skips "text/plain" and lands on "html" as TextHtml.
        /// "text/csv" reaches the final "text" test as TextPlain. "application/json" matches
        /// nothing and falls back to TextHtml. A null argument throws from Contains.
        /// </summary>
        public static ContentTypes ParseContentType(string contentType)
        {
            //https://docs.microsoft.com/pt-br/previous-versions/office/developer/exchange-server-2010/aa494209(v%3dexchg.140)

            //https://pt.wikipedia.org/wiki/MIME_types_mais_usados

            if (contentType.Contains("/pdf"))
                return ContentTypes.ApplicationPdf;

            if (contentType.Contains("application/vnd.ms-word"))
                return ContentTypes.MSWord;
            if (contentType.Contains("application/msword"))
                return ContentTypes.MSWord;


            if (contentType.Contains("application/rtf"))
                return ContentTypes.RTF;

            if (contentType.Contains("application/vnd.oasis.opendocument.text"))
                return ContentTypes.OpenDocument;

            if (contentType.Contains("application/vnd.openxmlformats-officedocument.wordprocessingml.document"))
                return ContentTypes.OpenXmlDocument;
            if (contentType.Contains("application/vnd.openxmlformats-officedocument.wordprocessingml.template"))
                return ContentTypes.OpenXmlDocument;


            if (contentType.Contains("application/vnd.openxmlformats-officedocument.presentationml.presentation"))
                return ContentTypes.OpenXmlPresentation;

            if (contentType.Contains("application/vnd.ms-powerpoint"))
                return ContentTypes.MSPowerPoint;


            if (contentType.Contains("application/octet-stream"))
                return ContentTypes.OctetStream;


            if (contentType.Contains("application/atom+xml"))
                return ContentTypes.TextHtml;


            if (contentType.Contains("text/plain"))
                return ContentTypes.TextPlain;

            if (contentType.Contains("html"))
                return ContentTypes.TextHtml;

            if (contentType.Contains("text"))
                return ContentTypes.TextPlain;

            return ContentTypes.TextHtml; ;
        }


        [Obfuscation(Exclude = true)]
        public string Data { get; set; }
        [Obfuscation(Exclude = true)]
        public string Erro { get; set; }
        [Obfuscation(Exclude = true)]
        public string UserAgentUsed { get; set; }
        [Obfuscation(Exclude = true)]
        [JsonIgnore]
        public CookieCollection? CookiesReceived { get; set; }
        [Obfuscation(Exclude = true)]
        public string RedirectUrl { get; set; }
        [Obfuscation(Exclude = true)]
        public System.Net.HttpStatusCode StatusCode { get; set; }
        [Obfuscation(Exclude = true)]
        public bool NeedsToOpenRedirectUrl { get; set; }
        public long TotalBytesReceived { get; set; }

        public ResponseData() { } //for JSON

        /// <summary>
        /// Defaults StatusCode to OK, so a caller passing only an error text gets an OK status
        /// together with HasError true.
        /// </summary>
        public ResponseData(string? data, string erro)
        {
            Data = data;
            Erro = erro;
            StatusCode = HttpStatusCode.OK;
        }
        public ResponseData(string? data, string erro, HttpStatusCode status)
        {
            StatusCode = status;
            Data = data;
            Erro = erro;
        }

        /// <summary>
        /// Only Erro decides this: a 404 StatusCode with an empty Erro reports no error.
        /// </summary>
        public bool HasError { get { return (!string.IsNullOrEmpty(Erro)); } }
    }
}

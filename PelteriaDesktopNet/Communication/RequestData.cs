/*
 * Carries the settings of one outgoing HTTP request: method, URL, headers, proxy, cookies, form
 * selectors and query text, plus size and time limits. Both constructors fill only the four
 * limits, either from a Config or from arguments whose defaults come from HttpRequestAsync2. The
 * caller sets every other field after construction.
 */
using Pelteria.Util;
using System.Net;

#nullable disable

namespace Pelteria.Communication
{

    public class RequestData
    {
        /// <summary>
        /// Limit bundle for the first constructor. Its fields are internal, so only code in this
        /// assembly can fill it.
        /// </summary>
        public class Config
        {
            internal int MaxDownloadSize;
            internal int TimeOut;
            internal int TimeOutFileDownload;
            internal int TimeOutPageDownload;
        }

        public HttpMethod Method;

        public string Url;
        public string waitForString = "";
        public string UserAgent;
        public ProxyData? proxyForRequest = null;
        public bool KeepAlive;
        public string Referer;
        public CookieContainer? cookiesSend = null;
        internal string[] PostParams;
        public int MaxDownloadSize;
        public int TimeOut;
        /// <summary>
        /// These initializers run before either constructor body, and both constructors assign
        /// these fields again, so the values that remain always come from the constructor.
        /// </summary>
        public int TimeOutFileDownload = HttpRequestAsync2.DefaultTimeOutFileDownload;
        public int TimeOutPageDownload = HttpRequestAsync2.DefaultTimeOutPageDownload;
        internal string DestinationFileNameToDownload = null;
        public string DownloadDirectory = null;
        public string SelectorQueryField;
        public string SelectorSearchBtn;
        public string SelectorFormSubmit;
        public string SelectorConsentButton;
        public string QueryText;
        /// <summary>
        /// Defaults to "text/html" until code in this assembly assigns another type.
        /// </summary>
        internal string ContentType = "text/html";


        public RequestData(Config config)
        {
            MaxDownloadSize = config.MaxDownloadSize;
            TimeOut = config.TimeOut;
            TimeOutFileDownload = config.TimeOutFileDownload;
            TimeOutPageDownload = config.TimeOutPageDownload;
        }

        public RequestData(int timeOutRequisicaoHttp, int timeOutDownloadFile = HttpRequestAsync2.DefaultTimeOutFileDownload, int timeOutDownloadPage = HttpRequestAsync2.DefaultTimeOutPageDownload, int maxDownloadSize = HttpRequestAsync2.DefaultMaxDownloadSize) 
        {
            MaxDownloadSize = maxDownloadSize;
            TimeOut = timeOutRequisicaoHttp;
            TimeOutFileDownload = timeOutDownloadFile;
            TimeOutPageDownload = timeOutDownloadPage;
        }
    }
}

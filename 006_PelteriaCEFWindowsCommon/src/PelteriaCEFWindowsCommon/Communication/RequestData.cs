using Pelteria.Util;
using System.Net;

#nullable disable

namespace Pelteria.Communication
{

    public class RequestData
    {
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
        public int TimeOutFileDownload = 60000;
        public int TimeOutPageDownload = 20000;
        internal string DestinationFileNameToDownload = null;
        public string DownloadDirectory = null;
        public string SelectorQueryField;
        public string SelectorSearchBtn;
        public string SelectorFormSubmit;
        public string SelectorConsentButton;
        public string QueryText;
        internal string ContentType = "text/html";


        public RequestData(Config config)
        {
            MaxDownloadSize = config.MaxDownloadSize;
            TimeOut = config.TimeOut;
            TimeOutFileDownload = config.TimeOutFileDownload;
            TimeOutPageDownload = config.TimeOutPageDownload;
        }

        public RequestData(int timeOutRequisicaoHttp, int timeOutDownloadFile = 1000 * 60, int timeOutDownloadPage = 1000 * 20, int maxDownloadSize = 600000) 
        {
            MaxDownloadSize = maxDownloadSize;
            TimeOut = timeOutRequisicaoHttp;
            TimeOutFileDownload = timeOutDownloadFile;
            TimeOutPageDownload = timeOutDownloadPage;
        }
    }
}

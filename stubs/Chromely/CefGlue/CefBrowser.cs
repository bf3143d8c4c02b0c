// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// The "browser" loads a page with one plain HTTP GET (no JavaScript, no sub-resources) and gives back its HTML.
// Errors (network, time-out after 100 s, a non-success HTTP status, a scheme other than http/https)
// are thrown by CefFrame.GetSourceAsync(). Closing the browser cancels its GET.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Xilium.CefGlue
{
    public sealed class CefBrowserHost
    {
        private readonly CefBrowser browser;

        internal CefBrowserHost(CefBrowser browser)
        {
            this.browser = browser;
        }

        /// <summary>
        /// forceClose is ignored and only the GET is cancelled, whereas CEF closes the browser.
        /// </summary>
        public void CloseBrowser(bool forceClose)
        {
            browser.GetMainFrame().Stop();
        }

        // Returns at once; the page loads in the background. userAgent: null for none.
        public static CefBrowser CreateBrowserSync(string url, string userAgent = null)
        {
            return new CefBrowser(new CefFrame(url, userAgent));
        }
    }

    public sealed class CefBrowser
    {
        private readonly CefFrame mainFrame;

        internal CefBrowser(CefFrame mainFrame)
        {
            this.mainFrame = mainFrame;
        }

        public CefFrame GetMainFrame()
        {
            return mainFrame;
        }

        /// <summary>
        /// This always gives the main frame, whereas CEF gives the focused one.
        /// </summary>
        public CefFrame GetFocusedFrame()
        {
            return mainFrame;
        }

        public CefBrowserHost GetHost()
        {
            return new CefBrowserHost(this);
        }
    }

    public sealed class CefFrame
    {
        private static readonly HttpClient http = new HttpClient(new SocketsHttpHandler
        {
            AutomaticDecompression = DecompressionMethods.All
        });

        private readonly string userAgent;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private volatile Task<string> source;

        internal CefFrame(string url, string userAgent)
        {
            this.userAgent = userAgent;
            LoadUrl(url);
        }

        public string Url { get; private set; }

        // Starts a fresh GET; an earlier one is left to finish unseen.
        public void LoadUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || url == "about:blank")
            {
                Url = "about:blank";
                source = Task.FromResult(string.Empty);
                return;
            }
            Url = url;
            source = GetAsync(url);
        }

        // The HTML of the last LoadUrl; the token only stops the waiting, not the GET.
        public Task<string> GetSourceAsync(CancellationToken cancellationToken = default)
        {
            return source.WaitAsync(cancellationToken);
        }

        /// <summary>
        /// These edit commands do nothing here, whereas CEF runs them in the frame.
        /// </summary>
        public void Paste()
        {
        }

        public void Copy()
        {
        }

        public void Cut()
        {
        }

        public void Undo()
        {
        }

        public void SelectAll()
        {
        }

        private async Task<string> GetAsync(string url)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (!string.IsNullOrEmpty(userAgent))
                request.Headers.TryAddWithoutValidation("User-Agent", userAgent);

            using HttpResponseMessage response = await http.SendAsync(request, stop.Token).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync(stop.Token).ConfigureAwait(false);
        }

        internal void Stop()
        {
            stop.Cancel();
        }
    }
}

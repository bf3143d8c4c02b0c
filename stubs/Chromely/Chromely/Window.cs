// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// The window shows nothing; AppBuilder.Run() raises its load events once for the start URL
// and returns when Close() is called.
using System;
using System.Threading;
using Chromely.Browser;
using Chromely.Core;
using Chromely.Core.Configuration;
using Chromely.Core.Host;

namespace Chromely
{
    public class Window
    {
        private readonly ManualResetEventSlim closed = new ManualResetEventSlim(false);

        public Window(IChromelyNativeHost nativeHost, IChromelyConfiguration config, ChromelyHandlersResolver handlersResolver)
        {
            Current = this;
        }

        // The window last created (by AppBuilder.Build()), or null.
        public static Window Current { get; private set; }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<AddressChangedEventArgs> AddressChanged;

        // No JavaScript runs: never raised.
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage
        {
            add { }
            remove { }
        }

        public void SetZoomLevel(double zoomLevel)
        {
        }

        // Makes AppBuilder.Run() return. May be called from any thread, more than once.
        public void Close()
        {
            closed.Set();
        }

        internal void Load(string url)
        {
            url = string.IsNullOrEmpty(url) ? "about:blank" : url;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(true));
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(url));
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url, 200));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
        }

        internal void WaitUntilClosed()
        {
            closed.Wait();
        }
    }
}

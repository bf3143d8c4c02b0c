using System;
using Chromely.Browser;
using Chromely.Core;
using Chromely.Core.Configuration;
using Chromely.Core.Host;

namespace CrossPlatDemo
{
    public class PelteriaChromelyWindow : Chromely.Window
    {
        public PelteriaChromelyWindow(IChromelyNativeHost nativeHost, IChromelyConfiguration config, ChromelyHandlersResolver handlersResolver)
            : base(nativeHost, config, handlersResolver)
        {

            this.FrameLoadStart += new EventHandler<FrameLoadStartEventArgs>(DemoWindow_FrameLoadStart);
            this.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(DemoWindow_FrameLoadEnd);
            this.LoadingStateChanged += new EventHandler<LoadingStateChangedEventArgs>(DemoWindow_LoadingStateChanged);
            this.ConsoleMessage += new EventHandler<ConsoleMessageEventArgs>(DemoWindow_ConsoleMessage);
            this.AddressChanged += new EventHandler<AddressChangedEventArgs>(DemoWindow_AddressChanged);
        }

        void DemoWindow_AddressChanged(object sender, AddressChangedEventArgs e)
        {
        }

        void DemoWindow_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
        }

        void DemoWindow_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
        }

        void DemoWindow_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            this.SetZoomLevel(0.75);
            Console.WriteLine("Zoom level changed.");
        }
        private void DemoWindow_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
        }
    }
}

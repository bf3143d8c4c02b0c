/*
 * Chromely window that subscribes handlers to its frame, loading, console and address events when
 * constructed. The frame-load-start handler sets the browser zoom level and writes a console line.
 */
using System;
using Chromely.Browser;
using Chromely.Core;
using Chromely.Core.Configuration;
using Chromely.Core.Host;

namespace Pelteria.NetCore.ChromelyApi
{
    public class PelteriaChromelyWindow : Chromely.Window
    {
        public PelteriaChromelyWindow(IChromelyNativeHost nativeHost, IChromelyConfiguration config, ChromelyHandlersResolver handlersResolver)
            : base(nativeHost, config, handlersResolver)
        {

            // Handlers are attached once for each window instance.
            this.FrameLoadStart += new EventHandler<FrameLoadStartEventArgs>(Window_FrameLoadStart);
            this.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(Window_FrameLoadEnd);
            this.LoadingStateChanged += new EventHandler<LoadingStateChangedEventArgs>(Window_LoadingStateChanged);
            this.ConsoleMessage += new EventHandler<ConsoleMessageEventArgs>(Window_ConsoleMessage);
            this.AddressChanged += new EventHandler<AddressChangedEventArgs>(Window_AddressChanged);
        }

        void Window_AddressChanged(object sender, AddressChangedEventArgs e)
        {
        }

        void Window_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
        }

        void Window_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
        }

        void Window_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            // Runs each time a frame starts loading, so the zoom is set again on every load
            // instead of once.
            this.SetZoomLevel(0.75);
            Console.WriteLine("Zoom level changed.");
        }
        private void Window_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
        }
    }
}

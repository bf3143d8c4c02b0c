// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// The configuration of the Chromely window: values are kept, no browser reads them.
using System.Collections.Generic;
using Chromely.Core.Network;

namespace Chromely.Core.Configuration
{
    public interface IChromelyConfiguration
    {
        string StartUrl { get; set; }
        Dictionary<string, string> CommandLineArgs { get; set; }
        List<string> CommandLineOptions { get; set; }
        Dictionary<string, string> CustomSettings { get; set; }
        CefDownloadOptions CefDownloadOptions { get; set; }
        WindowOptions WindowOptions { get; set; }
        List<UrlScheme> UrlSchemes { get; set; }
        bool DebuggingMode { get; set; }
    }

    public class DefaultConfiguration : IChromelyConfiguration
    {
        public string StartUrl { get; set; } = "about:blank";
        public Dictionary<string, string> CommandLineArgs { get; set; } = new Dictionary<string, string>();
        public List<string> CommandLineOptions { get; set; } = new List<string>();
        public Dictionary<string, string> CustomSettings { get; set; } = new Dictionary<string, string>();
        public CefDownloadOptions CefDownloadOptions { get; set; } = new CefDownloadOptions();
        public WindowOptions WindowOptions { get; set; } = new WindowOptions();
        public List<UrlScheme> UrlSchemes { get; set; } = new List<UrlScheme>();
        public bool DebuggingMode { get; set; }

        /// <summary>
        /// In this stub this returns a plain DefaultConfiguration on every platform, whereas
        /// Chromely's version sets values for the platform it runs on.
        /// </summary>
        public static IChromelyConfiguration CreateForRuntimePlatform()
        {
            return new DefaultConfiguration();
        }
    }

    public class CefDownloadOptions
    {
        public bool AutoDownloadWhenMissing { get; set; }
    }

    public class WindowOptions
    {
        public string Title { get; set; } = "Chromely";
        public string RelativePathToIconFile { get; set; }
        public WindowSize Size { get; set; } = new WindowSize(1200, 900);
        public bool WindowFrameless { get; set; }
    }

    public readonly struct WindowSize
    {
        public WindowSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }
}

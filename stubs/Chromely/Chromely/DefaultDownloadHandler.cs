// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// Nothing is downloaded: the handler is only registered.
using Xilium.CefGlue;

namespace Chromely.Browser
{
    public class DefaultDownloadHandler : CefDownloadHandler
    {
    }
}

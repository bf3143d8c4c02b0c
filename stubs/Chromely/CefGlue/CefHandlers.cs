// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// Handlers the app registers; no browser ever calls them.
using System;

namespace Xilium.CefGlue
{
    public abstract class CefContextMenuHandler
    {
    }

    public abstract class CefDownloadHandler
    {
    }

    public abstract class CefKeyboardHandler
    {
        // Returns true when the key event was handled.
        protected virtual bool OnKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent)
        {
            return false;
        }
    }
}

/*
 * Handles clipboard, undo and select-all shortcuts in the embedded browser's native key events. On
 * a raw key-down with Control or Command held, five key codes run edit commands on the focused
 * frame, and every other key falls through to the base handler.
 */
using System;
using Xilium.CefGlue;

namespace Pelteria.NetCore.ChromelyApi
{
    internal sealed class PelteriaChromelyWebKeyboardHandler : CefKeyboardHandler
    {
        public PelteriaChromelyWebKeyboardHandler()
        {
        }

        protected override bool OnKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent)
        {
            // Only raw key-down events are handled; char and key-up events go straight to the base
            // handler.
            if (keyEvent.EventType == CefKeyEventType.RawKeyDown)
            {
                // Check for control key combinations
                if (keyEvent.Modifiers.HasFlag(CefEventFlags.CommandDown) || keyEvent.Modifiers.HasFlag(CefEventFlags.ControlDown))
                {
                    // Paste
                    if (keyEvent.WindowsKeyCode == 86)
                    {
                        // With no focused frame the command is skipped but true is still returned,
                        // so the key is consumed either way.
                        browser.GetFocusedFrame()?.Paste();
                        return true;
                    }
                    // Copy
                    if (keyEvent.WindowsKeyCode == 67)
                    {
                        browser.GetFocusedFrame()?.Copy();
                        return true;
                    }
                    // Cut
                    if (keyEvent.WindowsKeyCode == 88)
                    {
                        browser.GetFocusedFrame()?.Cut();
                        return true;
                    }
                    // Undo
                    if (keyEvent.WindowsKeyCode == 90)
                    {
                        browser.GetFocusedFrame()?.Undo();
                        return true;
                    }
                    // Select All
                    if (keyEvent.WindowsKeyCode == 65)
                    {
                        browser.GetFocusedFrame()?.SelectAll();
                        return true;
                    }
                }
            }
            // Returns the base handler's result for every key not handled above.
            return base.OnKeyEvent(browser, keyEvent, osEvent);
        }
    }
}

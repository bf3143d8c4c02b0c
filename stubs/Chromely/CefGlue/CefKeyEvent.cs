// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
using System;

namespace Xilium.CefGlue
{
    public enum CefKeyEventType
    {
        RawKeyDown,
        KeyDown,
        KeyUp,
        Char
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        ShiftDown = 1 << 0,
        ControlDown = 1 << 1,
        AltDown = 1 << 2,
        CommandDown = 1 << 3
    }

    public sealed class CefKeyEvent
    {
        public CefKeyEventType EventType { get; set; }
        public CefEventFlags Modifiers { get; set; }
        public int WindowsKeyCode { get; set; }
    }
}

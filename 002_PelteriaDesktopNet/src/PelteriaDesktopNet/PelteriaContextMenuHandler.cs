namespace Xilium.CefGlue.Demo.Browser
{
    internal sealed class PelteriaContextMenuHandler : CefContextMenuHandler
    {
    }
}

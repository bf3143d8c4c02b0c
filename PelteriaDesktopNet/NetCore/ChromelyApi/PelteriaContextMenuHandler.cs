/*
 * A CefGlue context-menu handler overriding nothing from its base class.
 */
using Xilium.CefGlue;

namespace Pelteria.NetCore.ChromelyApi
{
    internal sealed class PelteriaContextMenuHandler : CefContextMenuHandler
    {
    }
}

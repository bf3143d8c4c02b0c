// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// The native host of the window: there is no native window, so it has no members.
namespace Chromely.Core.Host
{
    public interface IChromelyNativeHost
    {
    }

    internal sealed class NullNativeHost : IChromelyNativeHost
    {
    }
}

// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace Chromely
{
    public class ChromelyBasicApp
    {
        // AppBuilder has already registered the configuration, the native host,
        // the ChromelyHandlersResolver and the window.
        public virtual void ConfigureServices(IServiceCollection services)
        {
        }

        // The stand-in has no Chromely controllers (no JS bridge): nothing to register.
        public virtual void RegisterChromelyControllerAssembly(IServiceCollection services, Assembly assembly)
        {
        }
    }
}

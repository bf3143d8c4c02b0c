/*
 * Sets up services for the Chromely desktop host: console logging, controllers whose JSON omits
 * null properties and keeps declared names, controllers found in this assembly, and custom CEF
 * context-menu, download and keyboard handlers.
 */
using System.Text.Json.Serialization;
using Chromely.Browser;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xilium.CefGlue;

namespace Pelteria.NetCore.ChromelyApi
{
    internal class PelteriaChromelyApp : Chromely.ChromelyBasicApp
    {
        public override void ConfigureServices(IServiceCollection services)
        {
            // Runs first so the handlers registered below come later and win when a single service
            // of the same type is resolved.
            base.ConfigureServices(services);

            services.AddLogging(configure => configure.AddConsole());

            services.AddControllers()
                .AddJsonOptions(opt =>
                {
                    opt.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
                    opt.JsonSerializerOptions.PropertyNamingPolicy = null;
                });

            var assemblyToRegister = typeof(PelteriaChromelyApp).Assembly;

            this.RegisterChromelyControllerAssembly(services, assemblyToRegister);
            
            services.AddSingleton<CefContextMenuHandler, PelteriaContextMenuHandler>();
            services.AddSingleton<CefDownloadHandler, DefaultDownloadHandler>();
            services.AddSingleton<CefKeyboardHandler, PelteriaChromelyWebKeyboardHandler>();
        }
    }
}

// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// Builds the app's services and the window, "loads" the start URL (raises the window's events)
// and blocks until the window is closed: Window.Close(), Ctrl+C or process exit.
using System;
using System.Collections.Generic;
using Chromely.Core.Configuration;
using Chromely.Core.Host;
using Microsoft.Extensions.DependencyInjection;

namespace Chromely.Core
{
    // Gives every registered service of a type (e.g. the CefKeyboardHandler).
    public delegate IEnumerable<object> ChromelyHandlersResolver(Type serviceType);

    public sealed class AppBuilder
    {
        private IChromelyConfiguration config;
        private Type windowType = typeof(Window);
        private ChromelyBasicApp app;
        private Window window;

        private AppBuilder()
        {
        }

        public static AppBuilder Create(string[] args)
        {
            return new AppBuilder();
        }

        public AppBuilder UseConfig<TConfig>(IChromelyConfiguration config = null)
            where TConfig : IChromelyConfiguration, new()
        {
            this.config = config ?? new TConfig();
            return this;
        }

        public AppBuilder UseWindow<TWindow>() where TWindow : Window
        {
            windowType = typeof(TWindow);
            return this;
        }

        public AppBuilder UseApp<TApp>() where TApp : ChromelyBasicApp, new()
        {
            app = new TApp();
            return this;
        }

        // Configures the services (the app's ConfigureServices) and creates the window through them.
        public AppBuilder Build()
        {
            config ??= DefaultConfiguration.CreateForRuntimePlatform();
            app ??= new ChromelyBasicApp();

            var services = new ServiceCollection();
            services.AddSingleton(config);
            services.AddSingleton<IChromelyNativeHost, NullNativeHost>();
            services.AddSingleton<ChromelyHandlersResolver>(provider => serviceType => provider.GetServices(serviceType));
            services.AddSingleton(typeof(Window), windowType);
            app.ConfigureServices(services);

            IServiceProvider serviceProvider = services.BuildServiceProvider();
            window = serviceProvider.GetRequiredService<Window>();
            return this;
        }

        // Blocks until Window.Close(), Ctrl+C or process exit. Ctrl+C is not cancelled here.
        public void Run()
        {
            if (window == null)
                throw new InvalidOperationException("Call Build() before Run().");

            ConsoleCancelEventHandler onCancel = (_, __) => window.Close();
            EventHandler onExit = (_, __) => window.Close();
            Console.CancelKeyPress += onCancel;
            AppDomain.CurrentDomain.ProcessExit += onExit;
            try
            {
                window.Load(config.StartUrl);
                window.WaitUntilClosed();
            }
            finally
            {
                Console.CancelKeyPress -= onCancel;
                AppDomain.CurrentDomain.ProcessExit -= onExit;
            }
        }
    }
}

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Hosting;
using Pelteria.NetCore;
using Pelteria.NetCore.KestrelApi;
using Xunit;

namespace Program.Tests
{
    /// <summary>The program's API as Main joins it: AppSession initialized once, then Startup in a test server.</summary>
    internal static class ApiHost
    {
        /// <summary>
        /// Initialize runs once per process, and every host shares that AppSession.
        /// </summary>
        private static readonly Lazy<bool> Initialized = new Lazy<bool>(() => AppSession.Initialize(Array.Empty<string>()));

        public static IHost Start()
        {
            // The result is cached, so a failed Initialize fails every test that starts a host.
            Assert.True(Initialized.Value);
            return new HostBuilder()
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureWebHost(w => w.UseTestServer().UseStartup<Startup>())
                .Start();
        }
    }
}

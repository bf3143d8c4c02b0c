using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Hosting;
using Pelteria.NetCore.KestrelApi;

namespace Program.Tests
{
    /// <summary>The program's API as Startup joins it, in a test server.</summary>
    internal static class ApiHost
    {
        public static IHost Start()
        {
            return new HostBuilder()
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureWebHost(w => w.UseTestServer().UseStartup<Startup>())
                .Start();
        }
    }
}

// Stand-in for the outside servers Pelteria talks to, on this machine only:
// - the licence server, which refuses every serial key (POST /license/activate and /license/verify).
// Run: dotnet run --project stubs/PelteriaServer -- --urls http://localhost:58410
PelteriaServer.StandIn.Build(args).Run();

namespace PelteriaServer
{
    public static class StandIn
    {
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://localhost:58410");
            var app = builder.Build();

            // The licence server's stand-in: it always refuses.
            app.MapPost("/license/{action}", (string action) => Results.Json(
                new { activated = false, message = "This serial key is not valid (licence server stand-in: it refuses every key)." },
                statusCode: StatusCodes.Status403Forbidden));

            return app;
        }
    }
}

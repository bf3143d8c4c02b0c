// Stand-in for the outside servers Pelteria talks to, on this machine only:
// - the licence server, which refuses every serial key (POST /license/activate and /license/verify);
// - a web search engine that really searches a folder of pages (--pages <folder>) and serves them (GET /search?q=..., GET /pages/<file>);
// - the AI-detection service: a plain figure computed from the posted text (POST /ai-detection {"text": ...}).
// Run: dotnet run --project stubs/PelteriaServer -- --urls http://localhost:58410 --pages <folder of .html/.txt pages>
using System.Net;
using System.Text.RegularExpressions;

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
            string pages = Path.GetFullPath(app.Configuration["pages"] ?? "pages");

            // The licence server's stand-in: it always refuses.
            app.MapPost("/license/{action}", (string action) => Results.Json(
                new { activated = false, message = "This serial key is not valid (licence server stand-in: it refuses every key)." },
                statusCode: StatusCodes.Status403Forbidden));

            // The search engine: the pages of the folder that hold at least three quarters of the query's words, most first, as result links.
            app.MapGet("/search", (string q, HttpRequest request) =>
            {
                var words = Words(q);
                var links = (Directory.Exists(pages) ? Directory.EnumerateFiles(pages) : Enumerable.Empty<string>())
                    .Select(f => (File: f, Found: words.Count(Words(File.ReadAllText(f)).Contains)))
                    .Where(p => words.Count > 0 && p.Found * 4 >= words.Count * 3)
                    .OrderByDescending(p => p.Found)
                    .Select(p => p.File);
                var html = string.Concat(links.Select(f =>
                    $"<a class=\"result\" href=\"{request.Scheme}://{request.Host}/pages/{Uri.EscapeDataString(Path.GetFileName(f))}\">{WebUtility.HtmlEncode(Path.GetFileName(f))}</a>\n"));
                return Results.Content("<html><body>\n" + html + "</body></html>", "text/html");
            });
            app.MapGet("/pages/{name}", (string name) =>
            {
                var file = Path.Combine(pages, Path.GetFileName(name));
                return File.Exists(file) ? Results.File(file, file.EndsWith(".txt") ? "text/plain" : "text/html") : Results.NotFound();
            });

            // The AI-detection service: the more alike the sentences' lengths, the higher the figure.
            app.MapPost("/ai-detection", (AIDetectionRequest request) =>
            {
                var lengths = Regex.Split(request.Text ?? "", @"[.!?]+").Select(s => Words(s).Count).Where(n => n > 0).ToList();
                if (lengths.Count == 0)
                    return Results.Json(new { aiProbability = 0.0 });
                double mean = lengths.Average();
                double deviation = Math.Sqrt(lengths.Average(n => (n - mean) * (n - mean)));
                return Results.Json(new { aiProbability = Math.Round(Math.Max(0, 1 - deviation / mean), 2) });
            });

            return app;
        }

        private static HashSet<string> Words(string text)
        {
            return Regex.Matches(Regex.Replace(text, "<[^>]*>", " ").ToLowerInvariant(), @"\w+").Select(m => m.Value).ToHashSet();
        }

        public record AIDetectionRequest(string Text);
    }
}

using System.Net;
using System.Text.RegularExpressions;

namespace Pelteria.DocumentParser
{
    /// <summary>Reads the text of a file with the extractor that TextExtractorSettingsLoader maps to its extension.</summary>
    public class FileTextExtractor
    {
        public static FileTextExtractor Default { get; } = new FileTextExtractor();

        public string ExtractText(string path)
        {
            // Uses the application-wide token, so shutdown cancels a running extraction.
            return TextExtractorSettingsLoader.GetExtractor(path)(path, AppLifetime.Token);
        }

        /// <summary>Plain text of an HTML page: scripts, styles, comments and tags removed, block and cell ends as line breaks, entities decoded.</summary>
        internal static string HtmlToText(string html)
        {
            html = Regex.Replace(html, @"<!--.*?-->|<(script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Whitespace collapses before break tags become "\n", so line breaks in the source are
            // lost and only tag breaks survive.
            html = Regex.Replace(html, @"\s+", " ");
            html = Regex.Replace(html, @"<(br|/p|/div|/h[1-6]|/li|/tr|/td|/th|/title)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            var text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
            // Spaces before a break and blank space after it fold into one newline: "a \n\n b"
            // becomes "a", NewLine, "b".
            return Regex.Replace(text, @"[ \t]*\n\s*", Environment.NewLine).Trim();
        }
    }
}

/*
 * Provides small URL string helpers for the search engine code: a prefix match that ignores case,
 * slashes and the http/https scheme, URL encoding and decoding through HttpUtility, finding the
 * earliest of several terms in a sentence, and an absolute-URI check that also reports file URIs.
 */
using System;

using System.Text.RegularExpressions;

using System.Web;

#nullable enable


namespace Pelteria.PlagiarismAnalyzer.SearchEngines
{
    internal class UrlNormalizer
    {

        [Obsolete("Currently, PMD search engine pattern")]
        private const string UrlPattern =
    @"^(http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?";

        [Obsolete("Currently, PMD search engine Regex is used for this", true)]
        public static bool IsValidURLRegex(string url)
        {
            var regex = new Regex(UrlPattern,
                RegexOptions.Compiled | RegexOptions.IgnoreCase);
            var result = regex.IsMatch(url);
            return result;
        }

        internal static bool UrlContains(string? contains, string? url)
        {
            if (contains == null || url == null) return false;
            contains = (contains
                            .ToLower()
                            .Replace("/", "")
                            .Replace("https:", "")
                            .Replace("http:", ""));
            url = (url
                            .ToLower()
                            .Replace("/", "")
                            .Replace("https:", "")
                            .Replace("http:", ""));
            return url.StartsWith(contains);
        }


        // Replace "%3F"
        public static string DecodeUrl(string oldurl)
        {
            return HttpUtility.UrlDecode(oldurl);
        }

        public static string EncodeUrl(string oldUrl, string encoding)
        {
            // Encoding.GetEncoding throws for an unknown encoding name.
            return HttpUtility.UrlEncode(oldUrl, System.Text.Encoding.GetEncoding(encoding));
        }

        /// <summary>
        /// Returns index of first found occurrence
        /// </summary>
        /// <param name="sentence"></param>
        /// <param name="search"></param>
        /// <returns>index of first found occurrence or -1 if nothing is found.</returns>
        public static int GetIndexFirstOccurrence(string sentence, out string wordFound, params string[] search)
        {
            // Keeps the smallest index over all terms, and a tie keeps the earlier term because
            // the comparison is strict. Worked case: "see http here" with ("here", "http") returns
            // 4 and sets wordFound to "http".
            int indexFound = -1;
            string wf = "";
            foreach (var s in search)
            {
                int index = sentence.IndexOf(s);
                if (index >= 0)
                {
                    if (indexFound < 0)
                    {
                        indexFound = index;
                        wf = s;
                    }
                    else if (index < indexFound)
                    {
                        indexFound = index;
                        wf = s;
                    }
                }
            }
            wordFound = wf;
            return indexFound;
        }

        // --- URL validation para file:// ---
        internal static bool IsValid(string url, out bool isFile)
        {
            try
            {
                // Any absolute URI passes, file URIs included. A relative or malformed string
                // returns false with isFile set to false.
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    isFile = uri.IsFile;
                    return true;
                }
            }
            catch (Exception) { }

            isFile = false;
            return false;
        }
    }
}

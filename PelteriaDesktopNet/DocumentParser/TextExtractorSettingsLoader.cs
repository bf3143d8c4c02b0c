namespace Pelteria.DocumentParser
{
    /// <summary>
    /// Which extractor serves which file extension. The extractor names:
    /// "pdf" (PdfPigWithLineBreakDetection), "docx" (DocxExtractor), "odt" (OdtExtractor), "rtf" (RtfExtractor),
    /// "doc" (DocExtractor), "text" (read as text), "html" (read as text, tags stripped), "ifilter" (IFilterExtractor, Windows only).
    /// An extension missing from the map is read as text.
    /// </summary>
    public static class TextExtractorSettingsLoader
    {
        /// <summary>
        /// Names are matched ignoring case. Each call creates a fresh extractor, so no state is
        /// shared between files.
        /// </summary>
        private static readonly Dictionary<string, Func<string, CancellationToken, string>> Extractors = new(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = (path, ct) => PdfPigWithLineBreakDetection.Create().ExtractTextFromFile(path, ct),
            ["docx"] = (path, ct) => DocxExtractor.Create().ExtractTextFromFile(path, ct),
            ["odt"] = (path, ct) => OdtExtractor.Create().ExtractTextFromFile(path, ct),
            ["rtf"] = (path, ct) => RtfExtractor.Create().ExtractTextFromFile(path, ct),
            ["doc"] = DocExtractor.ExtrairTexto,
            ["text"] = (path, ct) => File.ReadAllText(path),
            ["html"] = (path, ct) => FileTextExtractor.HtmlToText(File.ReadAllText(path)),
            ["ifilter"] = (path, ct) => new IFilterExtractor().ExtractTextFromFile(path, ct),
        };

        private static readonly object Sync = new object();

        // extension (".pdf", lower case) -> extractor name; replaced whole, never changed in place
        private static Dictionary<string, string> extractorByExtension;

        /// <summary>
        /// This resets the map to the defaults and drops any custom entries.
        /// </summary>
        public static void InitializeTextExtractors()
        {
            extractorByExtension = new Dictionary<string, string>
            {
                [".pdf"] = "pdf",
                [".docx"] = "docx",
                [".odt"] = "odt",
                [".rtf"] = "rtf",
                [".doc"] = "doc",
                [".txt"] = "text",
                [".htm"] = "html",
                [".html"] = "html",
            };
        }

        /// <summary>Overrides entries of the map: extension ("pdf" or ".pdf") -> extractor name.</summary>
        public static void ApplyCustomTextExtractors(Dictionary<string, string> customTextExtractors)
        {
            // Every name is checked before anything changes: one unknown name leaves the whole map
            // as it was.
            var unknown = customTextExtractors.Values.Where(name => !Extractors.ContainsKey(name)).ToList();
            if (unknown.Count > 0)
                throw new ArgumentException("Unknown text extractor: " + string.Join(", ", unknown));

            lock (Sync)
            {
                // The map is copied, changed and swapped in whole, so a reader through GetMap sees
                // either the old map or the new one, never one half done.
                var map = new Dictionary<string, string>(GetMap());
                foreach (var (extension, name) in customTextExtractors)
                {
                    // "pdf" and ".PDF" both become ".pdf"; later entries override earlier ones for
                    // the same extension.
                    map[NormalizeExtension(extension)] = name.ToLowerInvariant();
                }
                extractorByExtension = map;
            }
        }

        /// <summary>The extractor for the file's extension.</summary>
        internal static Func<string, CancellationToken, string> GetExtractor(string path)
        {
            // An unlisted extension falls back to "text", and so does no extension at all, whose
            // key "." is never in the map.
            return GetMap().TryGetValue(NormalizeExtension(Path.GetExtension(path)), out var name) ? Extractors[name] : Extractors["text"];
        }

        private static Dictionary<string, string> GetMap()
        {
            // Double-checked: the lock is taken only while the map has not been built yet.
            if (extractorByExtension == null)
            {
                lock (Sync)
                {
                    if (extractorByExtension == null)
                        InitializeTextExtractors();
                }
            }
            return extractorByExtension;
        }

        /// <summary>
        /// "PDF" -&gt; ".pdf", ".pdf" -&gt; ".pdf", "" -&gt; ".".
        /// </summary>
        private static string NormalizeExtension(string extension) => "." + extension.TrimStart('.').ToLowerInvariant();
    }
}

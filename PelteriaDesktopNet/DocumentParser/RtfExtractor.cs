using System.Text;
using System.Text.RegularExpressions;

namespace Pelteria.DocumentParser
{
    /// <summary>RTF through RtfPipe: converted to HTML, then read as HTML text.</summary>
    public class RtfExtractor : BaseTextExtractor
    {
        /// <summary>
        /// This runs once, before the first use of the class, so the code pages are known to
        /// RtfPipe.
        /// </summary>
        static RtfExtractor()
        {
            // RTF files name their ANSI code page (e.g. \ansicpg1252)
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        private RtfExtractor()
        {
        }

        public static RtfExtractor Create() => new RtfExtractor();

        public override string ExtractTextFromFile(string path, CancellationToken cancellationToken)
        {
            // the bytes as they are: RTF is 7-bit text that names its own encodings
            string rtf = File.ReadAllText(path, Encoding.Latin1);
            // RtfPipe fails on impossible dates in the metadata (\yr0\mo0\dy0, as LibreOffice writes them): the {\info} group is left out
            rtf = Regex.Replace(rtf, @"\{\\info(?:\{[^{}]*\}|[^{}])*\}", "");
            string html = RtfPipe.Rtf.ToHtml(rtf);
            // Cancellation is seen only after the conversion, which itself cannot be stopped.
            cancellationToken.ThrowIfCancellationRequested();
            return FileTextExtractor.HtmlToText(html);
        }
    }
}

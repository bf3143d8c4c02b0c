/*
 * Reads the text of an OpenDocument text file: content.xml is loaded from the zip archive, and
 * each outermost text:p or text:h element becomes one line. AppendText walks that element's
 * children recursively. It writes the text nodes as they are and turns text:s, text:tab and
 * text:line-break into spaces, a tab and a newline. It leaves out note subtrees and every element
 * outside the text namespace, with all of their content.
 */
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;

namespace Pelteria.DocumentParser
{
    /// <summary>ODT: the text:p and text:h paragraphs of the zip's content.xml, one per line (notes left out).</summary>
    public class OdtExtractor : BaseTextExtractor
    {
        private static readonly XNamespace TextNs = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";

        private OdtExtractor()
        {
        }

        public static OdtExtractor Create() => new OdtExtractor();

        public override string ExtractTextFromFile(string path, CancellationToken cancellationToken)
        {
            XDocument content;
            using (var zip = ZipFile.OpenRead(path))
            {
                // A zip without a content.xml entry fails with InvalidDataException, which names
                // the file.
                var entry = zip.GetEntry("content.xml") ?? throw new InvalidDataException("No content.xml in " + path);
                using var stream = entry.Open();
                // The XML is loaded fully inside the using block, so the archive is closed before
                // the walk begins.
                content = XDocument.Load(stream);
            }

            var paragraphs = new List<string>();
            // A paragraph nested in another one is skipped here, because the outer paragraph's
            // AppendText already reaches it (or drops it inside a note); without this check, its
            // text would appear twice.
            foreach (var paragraph in content.Descendants().Where(e => IsParagraph(e) && !e.Ancestors().Any(IsParagraph)))
            {
                cancellationToken.ThrowIfCancellationRequested();
                var text = new StringBuilder();
                AppendText(paragraph, text);
                paragraphs.Add(text.ToString());
            }
            // A document with no paragraphs gives an empty string.
            return string.Join(Environment.NewLine, paragraphs);
        }

        private static bool IsParagraph(XElement e) => e.Name == TextNs + "p" || e.Name == TextNs + "h";

        private static void AppendText(XElement element, StringBuilder text)
        {
            foreach (var node in element.Nodes())
            {
                if (node is XText t)
                    text.Append(t.Value);
                else if (node is XElement child && child.Name.Namespace == TextNs)
                {
                    if (child.Name.LocalName == "s")
                        text.Append(' ', (int?)child.Attribute(TextNs + "c") ?? 1);
                    else if (child.Name.LocalName == "tab")
                        text.Append('\t');
                    else if (child.Name.LocalName == "line-break")
                        text.AppendLine();
                    else if (child.Name.LocalName != "note")
                        AppendText(child, text);
                }
            }
        }
    }
}

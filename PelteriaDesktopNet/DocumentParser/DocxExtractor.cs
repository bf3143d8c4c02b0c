using System.Text;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Pelteria.DocumentParser
{
    /// <summary>DOCX through DocumentFormat.OpenXml: the text of the body's paragraphs (tables included), one per line.</summary>
    public class DocxExtractor : BaseTextExtractor
    {
        private DocxExtractor()
        {
        }

        public static DocxExtractor Create() => new DocxExtractor();

        public override string ExtractTextFromFile(string path, CancellationToken cancellationToken)
        {
            using var document = WordprocessingDocument.Open(path, false);
            var body = document.MainDocumentPart?.Document?.Body;
            // A package without a main part or body gives an empty string.
            if (body == null)
                return string.Empty;

            var paragraphs = new List<string>();
            // Includes paragraphs inside tables and text boxes; each becomes its own line.
            foreach (var paragraph in body.Descendants<W.Paragraph>())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var text = new StringBuilder();
                // a paragraph nested in this one (a text box) is a line of its own
                foreach (var element in paragraph.Descendants().Where(e => e.Ancestors<W.Paragraph>().First() == paragraph))
                {
                    // Only text, tabs and breaks are kept; other content is dropped.
                    if (element is W.Text t)
                        text.Append(t.Text);
                    else if (element is W.TabChar)
                        text.Append('\t');
                    else if (element is W.Break || element is W.CarriageReturn)
                        text.AppendLine();
                }
                // An empty paragraph still adds an empty line.
                paragraphs.Add(text.ToString());
            }
            return string.Join(Environment.NewLine, paragraphs);
        }
    }
}

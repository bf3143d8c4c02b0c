using TellaRix.TextProcessing;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.DocumentLayoutAnalysis.PageSegmenter;
using UglyToad.PdfPig.DocumentLayoutAnalysis.ReadingOrderDetector;
using UglyToad.PdfPig.DocumentLayoutAnalysis.WordExtractor;

namespace Pelteria.DocumentParser
{
    /// <summary>
    /// PDF through PdfPig: the words of each page are grouped into blocks (Docstrum) in reading order, a block's words into lines
    /// by their baseline; each line keeps its layout figures (FixBrokenText5Line), and FixBrokenText5 joins the lines broken
    /// by the layout and the hyphenated words, across columns and pages too.
    /// </summary>
    public class PdfPigWithLineBreakDetection : BaseTextExtractor
    {
        // the dictionaries take a while to load: once for the whole program
        private static readonly Lazy<HunspellDictionaryService> Hunspell = new Lazy<HunspellDictionaryService>(() => new HunspellDictionaryService());

        private PdfPigWithLineBreakDetection()
        {
        }

        public static PdfPigWithLineBreakDetection Create() => new PdfPigWithLineBreakDetection();

        public override string ExtractTextFromFile(string path, CancellationToken cancellationToken)
        {
            var lines = new List<FixBrokenText5Line>();
            using (var document = PdfDocument.Open(path))
            {
                foreach (var page in document.GetPages())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Whitespace-only words are dropped; a page with none adds no lines.
                    var words = page.GetWords(NearestNeighbourWordExtractor.Instance).Where(w => !string.IsNullOrWhiteSpace(w.Text)).ToList();
                    if (words.Count == 0)
                        continue;

                    // Docstrum blocks are numbered in reading order by the detector and then
                    // output in that order.
                    var blocks = UnsupervisedReadingOrderDetector.Instance.Get(DocstrumBoundingBoxes.Instance.GetBlocks(words));
                    foreach (var block in blocks.OrderBy(b => b.ReadingOrder))
                    {
                        // left and right from the block's left edge: a column's lines align with each other, not with the page
                        double left = block.BoundingBox.Left;
                        // Docstrum's own text lines are flattened and regrouped by LinesOf.
                        lines.AddRange(LinesOf(block.TextLines.SelectMany(l => l.Words)).Select(lineWords => ToLine(lineWords, left)));
                    }
                }
            }

            // Checked once more before the joining, which runs over the whole document at once.
            cancellationToken.ThrowIfCancellationRequested();
            return TextNormalization.FixBrokenText5(lines, Hunspell.Value);
        }

        /// <summary>
        /// The block's words by baseline, each line left to right: Docstrum cuts a justified line at its wide gaps
        /// and gives back the pieces out of order.
        /// </summary>
        private static IEnumerable<List<Word>> LinesOf(IEnumerable<Word> words)
        {
            List<Word> line = null;
            // PDF y grows upward, so descending baselines give the top line first.
            foreach (var word in words.OrderByDescending(Baseline))
            {
                // A new line starts when the baseline is more than half the word's height from the
                // line's first word. With height 10, baselines 700 and 697 share a line, while 700
                // and 688 do not.
                if (line != null && Math.Abs(Baseline(line[0]) - Baseline(word)) > word.BoundingBox.Height / 2)
                {
                    yield return line.OrderBy(w => w.BoundingBox.Left).ToList();
                    line = null;
                }
                line ??= new List<Word>();
                line.Add(word);
            }
            if (line != null)
                yield return line.OrderBy(w => w.BoundingBox.Left).ToList();
        }

        /// <summary>
        /// The baseline is taken from the word's first letter.
        /// </summary>
        private static double Baseline(Word word) => word.Letters[0].StartBaseLine.Y;

        private static FixBrokenText5Line ToLine(IReadOnlyList<Word> words, double left)
        {
            string text = string.Join(" ", words.Select(w => w.Text));
            // Both edges are measured from the block's left edge.
            double firstLeft = words[0].BoundingBox.Left - left;
            double lastRight = words[^1].BoundingBox.Right - left;
            double baseline = words.Average(Baseline);
            // Each word's mean letter width; Math.Max keeps a word without letters from dividing
            // by zero.
            var wordCharWidths = words.Select(w => w.BoundingBox.Width / Math.Max(1, w.Letters.Count)).ToList();
            // Mean over every letter of the line, not a mean of the words' means: widths 30 and 20
            // with 6 and 4 letters give 50 / 10 = 5.
            double meanCharWidth = words.Sum(w => w.BoundingBox.Width) / Math.Max(1, words.Sum(w => w.Letters.Count));
            string lastWord = words[^1].Text;

            // The second-to-last value says whether the line's last character is a hyphen symbol;
            // the last is the line's first word.
            return new FixBrokenText5Line(text, baseline, firstLeft, lastRight, lastRight - firstLeft,
                words.Average(w => w.BoundingBox.Height), words.Max(w => w.BoundingBox.Height), meanCharWidth, wordCharWidths, words.Count,
                TextUtils.HyphenSymbols.Contains(lastWord[^1]), TextUtils.GetFirstWord(text, out _));
        }
    }
}

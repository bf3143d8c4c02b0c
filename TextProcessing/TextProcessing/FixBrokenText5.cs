/*
 * Rejoins broken text lines into paragraphs, undoing line-end hyphenation and hard wraps.
 * FixBrokenText5Line carries one line's text with layout metrics and derived flags, and
 * FromPlainText fabricates those metrics from a string so plain text can take the same path.
 * BuildText reduces all lines to page-wide medians and thresholds in JoinMetrics. It then walks
 * adjacent pairs and chooses a hyphen merge, a join with a space, a single line break or a
 * blank-line paragraph break, consulting the Hunspell service only for hyphenated words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TextProcessing.Abstractions;

namespace TellaRix.TextProcessing
{
    /// <summary>
    /// Представляет текстовую строку вместе с метриками расположения, полученными из OCR.
    /// </summary>
    public sealed class FixBrokenText5Line
    {
        /// <summary>
        /// Null text and word widths become empty values, and a negative word count becomes 0.
        /// EndsWithHyphen is true if the caller says so or if the trimmed text ends in a
        /// TextUtils.HyphenSymbols character. An empty firstWord is recomputed from the text.
        /// </summary>
        public FixBrokenText5Line(string text, double baseline, double firstLeft, double lastRight, double contentWidth, double averageHeight, double maxHeight,
            double meanCharWidth, IReadOnlyList<double> wordCharWidths, int wordCount, bool endsWithHyphen, string firstWord)
        {
            Text = text ?? string.Empty;
            Baseline = baseline;
            FirstLeft = firstLeft;
            LastRight = lastRight;
            ContentWidth = contentWidth;
            AverageHeight = averageHeight;
            MaxHeight = maxHeight;
            MeanCharWidth = meanCharWidth;
            WordCharWidths = wordCharWidths ?? Array.Empty<double>();
            WordCount = Math.Max(0, wordCount);
            TextWithoutTrailingHyphen = ComputeTextWithoutHyphen(Text);
            EndsWithHyphen = endsWithHyphen || CheckEndsWithHyphen(Text);
            FirstWord = string.IsNullOrEmpty(firstWord) ? ExtractFirstWord(Text) : firstWord;
            FirstNonSpaceChar = FindFirstNonSpace(Text);
            LastNonSpaceChar = FindLastNonSpace(Text);
        }
        public string Text { get; }
        /// <summary>
        /// This is the text with trailing whitespace trimmed and at most one final hyphen symbol
        /// removed; CanMergeHyphen takes its last word.
        /// </summary>
        public string TextWithoutTrailingHyphen { get; }

        public string FirstWord { get; }

        public double Baseline { get; }
        public double FirstLeft { get; }
        public double LastRight { get; }
        public double ContentWidth { get; }
        public double AverageHeight { get; }
        public double MaxHeight { get; }
        public double MeanCharWidth { get; }
        public IReadOnlyList<double> WordCharWidths { get; }
        public int WordCount { get; }
        public bool EndsWithHyphen { get; }
        public char FirstNonSpaceChar { get; }
        public char LastNonSpaceChar { get; }
        public bool IsEmpty => string.IsNullOrWhiteSpace(Text);

        /// <summary>
        /// Построить список строк с базисом и шириной для последующей обработки переносов.
        /// </summary>
        public static IReadOnlyList<FixBrokenText5Line> FromPlainText(string text)
        {
            if (text == null)
                return Array.Empty<FixBrokenText5Line>();

            // CRLF and lone CR are both normalized to LF before splitting, so each line ending
            // yields exactly one line.
            var rawLines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            var result = new List<FixBrokenText5Line>(rawLines.Length);
            // Baselines are assigned top-down: three lines get 60, 40 and 20, so every gap between
            // neighbours is 20 and JoinMetrics sees a median gap of 20.
            double baseline = rawLines.Length * 20.0d;
            foreach (var raw in rawLines)
            {
                var normalized = raw?.Replace('\t', ' ') ?? string.Empty;
                var leadingSpaces = 0;
                // Tabs have already become single spaces here, so each leading tab or space adds 4
                // units to firstLeft. The left edge is the only metric that keeps indentation.
                while (leadingSpaces < normalized.Length && normalized[leadingSpaces] == ' ')
                    leadingSpaces++;
                double firstLeft = leadingSpaces * 4.0d;
                var content = normalized.TrimEnd().TrimStart();
                // Width is the trimmed character count and height is 12 for any non-empty line, so
                // meanCharWidth comes out as 1. Blank lines get zero width and height and are
                // skipped by the median calculations.
                double contentWidth = Math.Max(0, content.Length);
                double lastRight = firstLeft + contentWidth;
                double average = content.Length > 0 ? 12.0d : 0.0d;
                double max = average;
                double meanCharWidth = content.Length > 0 ? Math.Max(1.0d, contentWidth / Math.Max(1, content.Length)) : 0.0d;
                var wordWidths = ExtractWordCharWidths(content);
                int wordCount = wordWidths.Count;
                bool endsWithHyphen = CheckEndsWithHyphen(content);
                string firstWord = ExtractFirstWord(content);

                var line = new FixBrokenText5Line(content, baseline, firstLeft, lastRight, contentWidth, average, max, meanCharWidth, wordWidths, wordCount, endsWithHyphen,
                    firstWord);
                result.Add(line);
                baseline -= 20.0d;
            }
            return result;
        }
        private static string ExtractFirstWord(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            var first = TextUtils.GetFirstWord(text, out _);
            return first ?? string.Empty;
        }

        /// <summary>
        /// Returns the length of each whitespace-separated run; for example, "ab  cde" gives 2 and
        /// 3, and repeated whitespace adds no zero entries.
        /// </summary>
        private static List<double> ExtractWordCharWidths(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new List<double>();

            var result = new List<double>();
            var currentLength = 0;
            for (var i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (char.IsWhiteSpace(ch))
                {
                    if (currentLength > 0)
                    {
                        result.Add(currentLength);
                        currentLength = 0;
                    }
                }
                else
                {
                    currentLength++;
                }
            }
            if (currentLength > 0)
                result.Add(currentLength);
            return result;
        }

        private static bool CheckEndsWithHyphen(string text)
        {
            var trimmed = text.TrimEnd();
            return trimmed.Length > 0 && TextUtils.HyphenSymbols.Contains(trimmed[^1]);
        }
        private static string ComputeTextWithoutHyphen(string text)
        {
            var trimmed = text.TrimEnd();
            if (trimmed.Length == 0)
                return trimmed;
            var last = trimmed[^1];
            if (!TextUtils.HyphenSymbols.Contains(last))
                return trimmed;
            return trimmed[..^1];
        }
        private static char FindFirstNonSpace(string text)
        {
            if (string.IsNullOrEmpty(text))
                return '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (!char.IsWhiteSpace(ch))
                    return ch;
            }
            return '\0';
        }
        private static char FindLastNonSpace(string text)
        {
            if (string.IsNullOrEmpty(text))
                return '\0';
            for (int i = text.Length - 1; i >= 0; i--)
            {
                if (!char.IsWhiteSpace(text[i]))
                    return text[i];
            }
            return '\0';
        }
    }
    internal static class FixBrokenText5Processor
    {
        private const double StandardCharWidth = 12.0;

        /// <summary>
        /// Null or empty input returns an empty string before hunspell is checked, so the
        /// ArgumentNullException is thrown only when there are lines to join.
        /// </summary>
        internal static string BuildText(IReadOnlyList<FixBrokenText5Line> lines, IHunspellDictionaryService hunspell)
        {
            if (lines == null || lines.Count == 0)
                return string.Empty;
            if (hunspell is null)
                throw new ArgumentNullException(nameof(hunspell));

            var metrics = JoinMetrics.FromLines(lines);
            var builder = new StringBuilder();

            // The first line is copied as is. Every later line is judged against its predecessor
            // in the input list, not against what the builder already holds.
            builder.Append(lines[0].Text);

            for (int idx = 1; idx < lines.Count; idx++)
            {
                var current = lines[idx - 1];
                var next = lines[idx];
                var nextText = next.Text;
                double baselineGap = Math.Abs(current.Baseline - next.Baseline);
                bool alignedLeft = Math.Abs(current.FirstLeft - next.FirstLeft) <= metrics.AlignTolerance;

                bool indented = (next.FirstLeft - metrics.MinLeft) > metrics.IndentThreshold;
                // The typical line spacing falls back from the median baseline gap to the median
                // height, then to this pair's own heights. It is used only by the indent rule.
                double effectiveGap = metrics.MedianGap > 0 ? metrics.MedianGap : metrics.MedianHeight;
                if (effectiveGap <= 0)
                    effectiveGap = current.AverageHeight > 0 ? current.AverageHeight : next.AverageHeight;
                bool largeVerticalGap = baselineGap > metrics.ParagraphGapThreshold;
                bool hardLargeGap = baselineGap > metrics.HardParagraphGapThreshold;
                // A short line has at most two words and less than half the join width. When no
                // line had positive width the threshold is 0, so nothing counts as short.
                bool nextIsShort = next.WordCount <= 2 && next.ContentWidth < metrics.WidthJoinThreshold * 0.5;

                // A blank next line ends the output line. Because it becomes current on the next
                // pass, the space-join branch, which needs non-blank current text, is not taken
                // for the line after it.
                if (string.IsNullOrWhiteSpace(nextText))
                {
                    TrimTrailingWhitespace(builder);
                    builder.AppendLine();
                    continue;
                }

                bool currentEndsHyphen = current.EndsWithHyphen;

                if (currentEndsHyphen && CanMergeHyphen(current, next, hunspell))
                {
                    // The hyphen is removed from the builder and the next line is appended without
                    // a space, so "exam-" followed by "ple" becomes "example"; this is tried
                    // before any break rule, even across a large gap.
                    RemoveTrailingHyphen(builder);
                    builder.Append(nextText.TrimStart());
                    continue;
                }

                bool shouldBreak = false;
                // Short next lines are never split off as paragraphs. With plain-text metrics
                // every gap is 20 and never large, so only the indent rule can fire. For a median
                // word length of 5 the indent threshold is 22.5, so a line starting 6 or more
                // spaces right of the least indented line breaks, since its gap of 20 exceeds 0.8
                // × 20.
                if (!nextIsShort)
                {
                    if (hardLargeGap && !alignedLeft)
                        shouldBreak = true;
                    else if (largeVerticalGap && !alignedLeft)
                        shouldBreak = true;
                    else if (indented && baselineGap > effectiveGap * 0.8)
                        shouldBreak = true;
                }

                if (shouldBreak)
                {
                    TrimTrailingWhitespace(builder);
                    if (builder.Length > 0)
                    {
                        builder.AppendLine();
                        builder.AppendLine();
                    }
                    builder.Append(nextText);
                    continue;
                }

                // Lines are joined with a space when either side is short, or when both are
                // left-aligned, close, longer than three words, and the current line fills at
                // least 0.85 of the join width. With a median width of 60 that join width is 40.8,
                // so the current line needs at least 34.68. Anything else keeps a single line
                // break.
                bool currentIsShort = current.WordCount <= 2 && current.ContentWidth < metrics.WidthJoinThreshold * 0.5 && !largeVerticalGap;
                if (!string.IsNullOrWhiteSpace(current.Text) && (nextIsShort || currentIsShort || (!largeVerticalGap && alignedLeft && current.WordCount > 3 && next.WordCount > 3
                    && current.ContentWidth >= metrics.WidthJoinThreshold * 0.85)))
                {
                    TrimTrailingWhitespace(builder);
                    if (builder.Length > 0)
                        builder.Append(' ');

                    builder.Append(nextText.TrimStart());
                }
                else
                {
                    TrimTrailingWhitespace(builder);
                    builder.AppendLine();
                    builder.Append(nextText);
                }
            }

            return builder.ToString();
        }


        /// <summary>
        /// Построить список строк из простого текста (разделение по '\n').
        /// Каждая строка получает фиктивную ординату, чтобы алгоритм мог работать без координат.
        /// </summary>
        internal static IReadOnlyList<FixBrokenText5Line> FromPlainText(string text) => FixBrokenText5Line.FromPlainText(text);

        /// <summary>
        /// Glues the last space-separated word of the current line to the next line's first word
        /// and asks the dictionary about it as written and lower-cased. If neither form is known,
        /// the merge still happens when the next word starts with a letter, so the dictionary only
        /// decides for next words starting with a digit or symbol.
        /// </summary>
        private static bool CanMergeHyphen(FixBrokenText5Line current, FixBrokenText5Line next, IHunspellDictionaryService hunspell)
        {
            if (!current.EndsWithHyphen)
                return false;

            var nextWord = next.FirstWord;
            if (string.IsNullOrEmpty(nextWord))
                return false;

            var combined = current.TextWithoutTrailingHyphen.Split(' ').Last() + nextWord;
            if (hunspell.CheckExists(combined))
                return true;

            var lower = combined.ToLowerInvariant();
            if (hunspell.CheckExists(lower))
                return true;

            if (char.IsLetter(nextWord[0]))
                return true;
            return false;
        }
        private static void TrimTrailingWhitespace(StringBuilder builder)
        {
            if (builder.Length == 0)
                return;
            int end = builder.Length - 1;
            while (end >= 0 && char.IsWhiteSpace(builder[end]))
                end--;
            builder.Length = end + 1;
        }

        private static void RemoveTrailingHyphen(StringBuilder builder)
        {
            if (builder.Length == 0)
                return;
            int end = builder.Length - 1;
            while (end >= 0 && char.IsWhiteSpace(builder[end]))
                end--;
            if (end < 0)
            {
                builder.Clear();
                return;
            }
            // Only a hyphen that is the last non-whitespace character is cut, together with the
            // whitespace after and before it. Otherwise the builder is left untouched, trailing
            // whitespace included, and an all-whitespace builder is emptied.
            if (TextUtils.HyphenSymbols.Contains(builder[end]))
            {
                builder.Length = end;
                TrimTrailingWhitespace(builder);
            }
        }
        private sealed class JoinMetrics
        {
            private JoinMetrics(double medianGap, double medianHeight, double medianWidth, double charWidthMedian,
                                double widthJoinThreshold, double alignTolerance, double indentThreshold,
                                double minLeft, double paragraphGapThreshold, double hardParagraphGapThreshold)
            {
                MedianGap = medianGap;
                MedianHeight = medianHeight;
                MedianWidth = medianWidth;
                CharWidthMedian = charWidthMedian;
                WidthJoinThreshold = widthJoinThreshold;
                AlignTolerance = alignTolerance;
                IndentThreshold = indentThreshold;
                MinLeft = minLeft;
                ParagraphGapThreshold = paragraphGapThreshold;
                HardParagraphGapThreshold = hardParagraphGapThreshold;
            }
            public double MedianGap { get; }
            public double MedianHeight { get; }
            public double MedianWidth { get; }
            public double CharWidthMedian { get; }
            public double WidthJoinThreshold { get; }
            public double AlignTolerance { get; }
            public double IndentThreshold { get; }
            public double MinLeft { get; }
            public double ParagraphGapThreshold { get; }
            public double HardParagraphGapThreshold { get; }

            public static JoinMetrics FromLines(IReadOnlyList<FixBrokenText5Line> lines)
            {
                // Widths and heights come from non-blank lines and only positive values, and left
                // edges come from non-blank lines. Word lengths come from every line. The median
                // of an empty list is 0, which triggers the fallbacks below.
                var widths = lines.Where(l => !l.IsEmpty).Select(l => l.ContentWidth).Where(w => w > 0).ToList();
                var heights = lines.Where(l => !l.IsEmpty).Select(l => l.AverageHeight).Where(h => h > 0).ToList();
                var charWidths = lines.SelectMany(l => l.WordCharWidths).Where(w => w > 0).ToList();
                var starts = lines.Where(l => !l.IsEmpty).Select(l => l.FirstLeft).ToList();

                var gaps = new List<double>();
                // Gaps are taken between every neighbouring pair, blank lines included. Only pairs
                // whose baseline decreases from one line to the next are counted.
                for (int i = 0; i < lines.Count - 1; i++)
                {
                    double gap = lines[i].Baseline - lines[i + 1].Baseline;
                    if (gap > 0)
                        gaps.Add(gap);
                }

                double medianGap = Median(gaps);
                double medianHeight = Median(heights);
                double medianWidth = Median(widths);
                double charWidthMedian = Median(charWidths);
                if (charWidthMedian <= 0)
                    charWidthMedian = medianWidth > 0 ? medianWidth / 18.0 : 4.0;

                double alignTolerance = Math.Max(charWidthMedian * 2.2, 2.5);
                double indentThreshold = Math.Max(charWidthMedian * 4.5, StandardCharWidth);
                double widthJoinThreshold = medianWidth > 0 ? medianWidth * 0.68 : 0.0;
                // With a median gap of 20, a large gap is over 27 and a hard one over 36. With no
                // gaps the median height is used (×1.6 and ×2.1), and with neither the thresholds
                // are 24 and 30.
                double paragraphGapThresholdFinal = medianGap > 0 ? medianGap * 1.35 : medianHeight > 0 ? medianHeight * 1.6 : StandardCharWidth * 2.0;
                double hardParagraphGapThreshold = medianGap > 0 ? medianGap * 1.8 : medianHeight > 0 ? medianHeight * 2.1 : paragraphGapThresholdFinal * 1.25;

                double minLeft = starts.Count > 0 ? starts.Min() : 0.0d;

                return new JoinMetrics(medianGap, medianHeight, medianWidth, charWidthMedian,
                    widthJoinThreshold, alignTolerance, indentThreshold, minLeft, paragraphGapThresholdFinal, hardParagraphGapThreshold);
            }

            /// <summary>
            /// Even counts average the two middle values, so 10, 20, 30, 40 give 25.
            /// </summary>
            private static double Median(IReadOnlyList<double> values)
            {
                if (values == null || values.Count == 0)
                    return 0.0d;
                var sorted = values.OrderBy(v => v).ToList();
                int mid = sorted.Count / 2;
                if (sorted.Count % 2 == 0)
                    return (sorted[mid - 1] + sorted[mid]) / 2.0;
                return sorted[mid];
            }
        }

    }
}

/*
 * Exercises the text-processing library. It covers line repair that joins hyphenated or wrapped
 * lines (FixBrokenText4 and FixBrokenText5, both consulting a shared Hunspell dictionary service),
 * word and word-pair iteration with abort callbacks and minimum lengths, hashing and split
 * helpers, moving-average bounds, passage correlation, similarity percentages, Cyrillic look-alike
 * conversion and line normalisation. Apart from that static service, each test builds its own
 * inputs.
 */
using TellaRix.TextProcessing;
using TellaRix.TextProcessing.Model;
using Xunit;

namespace Program.Tests
{
    public class TextProcessingTests
    {
        /// <summary>
        /// Created once and shared by every line-repair test.
        /// </summary>
        private static readonly HunspellDictionaryService Hunspell = new HunspellDictionaryService();

        /// <summary>
        /// Gives the line before each break the same length in every case, so the cases differ only
        /// around the break.
        /// </summary>
        private const string Filler = "This line of the paragraph is long enough to count for the column width";

        [Fact]
        public void FixBrokenText5_JoinsHyphenatedWordsAcrossLines()
        {
            // The input has two hyphen breaks and two plain wraps. Hyphenated halves are joined
            // without a space and plain wraps with one space, which gives a single line.
            var broken = "The committee reviewed the docu-\nments that were submitted by the stu-\ndents during the last academic semester\nand found several passages copied.";

            var fixedText = TextNormalization.FixBrokenText5(broken, Hunspell);

            Assert.Equal("The committee reviewed the documents that were submitted by the students during the last academic semester and found several passages copied.", fixedText);
        }

        [Theory]
        // the joined word exists in the dictionary
        [InlineData(Filler + " and its exam-\nple goes on here", Filler + " and its example goes on here")]
        // not a word, but the next line starts lower-case
        [InlineData(Filler + " and its xqzw-\nbrtq goes on here", Filler + " and its xqzwbrtq goes on here")]
        // not a word and the next line starts upper-case: the hyphen stays
        [InlineData(Filler + " and its xqzw-\nBrtq goes on here", Filler + " and its xqzw-\nBrtq goes on here")]
        // the next line is one word that runs to its end
        [InlineData(Filler + " and its xqzw-\nbrtq", Filler + " and its xqzwbrtq")]
        // no hyphen: a line that ends with an abbreviation goes on in the next
        [InlineData(Filler + " as told by Dr.\nSmith goes on here", Filler + " as told by Dr. Smith goes on here")]
        public void FixBrokenText4_MergesHyphenOnlyForWordsOrLowerCase(string text, string expected)
        {
            // Kept breaks come back as Environment.NewLine, so the expected text is converted
            // first; on Windows each \n becomes \r\n.
            Assert.Equal(expected.Replace("\n", Environment.NewLine), TextNormalization.FixBrokenText4(text, Hunspell));
        }

        [Theory]
        [InlineData(Filler + " and then\nINTRODUCTION TO THE SUBJECT")]
        [InlineData(Filler + " and then\n- a list item that goes on for a while")]
        [InlineData(Filler + " and then\n2. a numbered item that goes on for a while")]
        [InlineData(Filler + " and then\n    indented code that goes on for a while\nend")]
        public void FixBrokenText4_NeverMergesHeadingsListMarkersOrIndents(string text)
        {
            // The input must come back unchanged: a line in capitals, a dash or numbered list
            // marker, or an indented line after the break keeps that break.
            Assert.Equal(text.Replace("\n", Environment.NewLine), TextNormalization.FixBrokenText4(text, Hunspell));
        }

        [Fact]
        public void FixBrokenText5_KeepsParagraphsApartAtABlankLine()
        {
            // A blank line collapses into one newline instead of a space. Output line endings are
            // normalised to \n before the comparison.
            Assert.Equal("The first paragraph ends here.\nThe second one starts after a blank line.",
                TextNormalization.FixBrokenText5("The first paragraph ends here.\n\nThe second one starts after a blank line.", Hunspell).Replace(Environment.NewLine, "\n"));
        }

        [Fact]
        public void MathUtils_Mode_GivesTheMostFrequentValueOfAShortList()
        {
            // 42 appears twice and 50 once.
            Assert.Equal(42, TellaRix.Util.MathUtils.Mode(new[] { 42, 42, 50 }));
        }

        [Fact]
        public void IterateWords_StopWhenAbortedAndDropAShortLastWord()
        {
            var found = new List<string>();
            // Each abort callback becomes true right after its call adds its first item, at counts
            // 1, 2 and 3. Each call therefore yields exactly one word or one pair, and a pair is
            // two consecutive words joined by a space.
            TextUtils.IterateWords("first second third", (w, _, _) => found.Add(w), () => found.Count == 1);
            TextUtils.IterateWordTuples("one two three four", (w, _, _) => found.Add(w), () => found.Count == 2);
            TextUtils.IterateWordTuplesEx("one two three four", (w, _, _) => found.Add(w), () => found.Count == 3);
            Assert.Equal(new[] { "first", "one two", "one two" }, found);

            found.Clear();
            // With minCharsPerWord set to 2, the one-letter last word "a" is skipped. "hello a"
            // gives only hello, and the pair iterators give "hello world" but not "world a".
            TextUtils.IterateWords("hello a", (w, _, _) => found.Add(w), minCharsPerWord: 2);
            TextUtils.IterateWordTuples("hello world a", (w, _, _) => found.Add(w), minCharsPerWord: 2);
            TextUtils.IterateWordTuplesEx("hello world a", (w, _, _) => found.Add(w), minCharsPerWord: 2);
            Assert.Equal(new[] { "hello", "hello world", "hello world" }, found);
        }

        [Fact]
        public void TextUtils_HashesAndChecksKeepTheirInput()
        {
            // the upper half of the 64-bit hash is the first half's hash, whatever the sign of the second half's
            foreach (var text in new[] { "plagiarism", "detection", "source", "documents", "compares" })
                Assert.Equal(TextUtils.GetHashCode(text[..(text.Length / 2)]), (int)(TextUtils.GetHashCodeInt64(text) >> 32));
            Assert.False(TextUtils.DetectValidUTF8(""));
            Assert.True(TextUtils.DetectValidUTF8("plain text of a document"));
        }

        [Fact]
        public void TextUtils_SplitPartsAreTrimmedAndSymbolOnlyTokensAreNoWords()
        {
            Assert.Equal(new[] { "one", "two" }, TextUtils.IterateSplitPartsTrimmingWhiteSpace(" one  , two ", new[] { ',' }).Select(p => p.item));
            // Both the regular and the ForTestOnly variant must yield parts stripped of
            // surrounding blanks, read from the tuple's item field.
            Assert.Equal(new[] { "one", "two" }, TextUtils.IterateSplitPartsTrimmingWhiteSpaceForTestOnly(" one  , two ", new[] { ',' }).Select(p => p.item));
            // Tokens made only of symbols count as no words, so three groups of #### give 0.
            Assert.Equal(0, TextUtils.CountWordsContainedInSentenceEx("#### #### ####"));
            Assert.Equal(3, TextUtils.CountWordsContainedInSentenceEx("one two three"));
        }

        [Fact]
        public void MovingAverage_MinimumAndMaximumAreValuesAdded()
        {
            var average = new TellaRix.Util.MovingAverage();
            average.Add(0);
            average.Add(5);
            // Adding 0 then 5 must report 0 as the minimum.
            Assert.Equal(0, average.MinFound);
            var negatives = new TellaRix.Util.MovingAverage();
            negatives.Add(-5);
            negatives.Add(-2);
            // Adding -5 then -2 must report -2 as the maximum, so a maximum tracked from 0 would
            // fail here.
            Assert.Equal(-2, negatives.MaxFound);
        }

        [Fact]
        public void CorrelationExtractor_FindsCopiedPassage()
        {
            var document = "Plagiarism detection compares a suspicious text with a collection of source documents and reports them.";
            var text = "In my essay I wrote that plagiarism detection compares a suspicious text with a collection of source documents, which is true.";

            // Exactly one correlation is expected. Its positions form end-exclusive ranges into
            // each text, and the case of the first letter differs between the two matches.
            var found = Assert.Single(CorrelationExtractor.BuildCorrelationList(document, text, 5));

            Assert.Equal("Plagiarism detection compares a suspicious text with a collection of source documents", document[found.DocTextPosStart..found.DocTextPosEnd]);
            Assert.Equal("plagiarism detection compares a suspicious text with a collection of source documents", text[found.FoundTextPosStart..found.FoundTextPosEnd]);
            Assert.Equal(Correlation.CorrelationLevel.Hard_DirectComparison, found.Level);
            Assert.Empty(CorrelationExtractor.BuildCorrelationList(document, "Nothing here is shared with the other text at all.", 5));
            // a passage found twice in the document is found at both places
            Assert.Equal(2, CorrelationExtractor.BuildCorrelationList("alpha beta gamma and then alpha beta gamma", "alpha beta gamma", 3).Count);
        }

        [Fact]
        public void TextSimilarity_GivesTheShareOfWordPairsFoundInTheOtherText()
        {
            // FromText builds indexes by default; the second array is built without them, and both
            // must give the same percentage.
            var main = WordsAndPositionsArray.FromText("one two three four five");
            var mainWithoutIndexes = WordsAndPositionsArray.FromText("one two three four five", createIndexes: false);

            // Five words form four consecutive pairs, and "one two" and "two three" occur in the
            // second text, so 2 of 4 gives 50.
            Assert.Equal(50, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText(main, "one two three and more"));
            Assert.Equal(50, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText(mainWithoutIndexes, "one two three and more"));
            // "two three" forms a single pair, which the second text contains, so the result is
            // 100.
            Assert.Equal(100, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText("two three", "one two three four"));
        }

        [Fact]
        public void CyrillicToLatin_TurnsLookAlikeLettersIntoLatin()
        {
            // "Ореn техt" is written with Cyrillic letters that look like Latin ones
            Assert.Equal("Open text", CyrillicToLatinConverter.Convert("\u041e\u0440\u0435n \u0442\u0435\u0445t"));
            // the old big yus
            Assert.Equal("o`", CyrillicToLatinConverter.Convert("\u046b"));
        }

        [Fact]
        public void TextNormalizer_DropsRepeatedLinesAndExtraBlankLines()
        {
            // Lines are trimmed, the repeated "first" is dropped, the four blank lines shrink to
            // one, and a newline closes the last line. The mixed \r\n and \n input comes out with
            // \n only.
            Assert.Equal("first\n\nsecond\n", TextProcessor.TextNormalizer("  first  \r\nfirst\n\n\n\n\nsecond", maxEmptyLinesAllowed: 1));
        }
    }
}

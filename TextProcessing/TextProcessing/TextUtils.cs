/*
 * Splits text into words, word tuples and separator-delimited parts, classifies characters and
 * words, normalizes and repairs text, and computes hashes and simple text statistics. The word
 * scanners, the sentence counters, SameWords and NormalizeAndClearText all use IsValidLetter to
 * decide which characters belong to a word and which of the others end a sentence, so changing
 * that method moves word boundaries, counts, comparisons and normalization together. Scanners
 * report results through callbacks or lazy iterators. The index-reporting ones pass a start index
 * into the original text and an end that is either the character that closed the item or one past
 * it, while the item itself is lowercased, trimmed or cleaned. Every member is static and no state
 * is kept between calls apart from three public character arrays.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRix.TextProcessing
{
    /// <summary>
    /// Has no instance state; the only shared data are the public arrays declared near the end,
    /// which any caller can read or change.
    /// </summary>
    public static class TextUtils
    {
        /// <summary>
        /// Emits every run of numberWordPerTuple consecutive kept words as one space-joined,
        /// lowercased string. previousWords is a sliding window of the last numberWordPerTuple - 1
        /// words, and indexes holds their start positions; the window shifts left each time a word
        /// ends. numberWordPerTuple must be at least 2, because with 1 both arrays are empty and
        /// previousWords[0] throws. Example with 3 and "a b c d": after "a" and "b" the window is
        /// [a, b], "c" emits ("a b c", 0, 5), the window becomes [b, c], and the trailing "d" emits
        /// ("b c d", 2, 7).
        /// </summary>
        public static void IterateWordTuplesEx(string text, Action<string, int, int> wordTupleFound, Func<bool> abort = null, int minCharsPerWord = 1, int numberWordPerTuple = 2, Action<char> discardedChar = null)
        {
            // Collects the lowercased characters of the current word; it is cleared after each
            // word ends or is dropped.
            StringBuilder builder = new StringBuilder(10);
            string[] previousWords = new string[numberWordPerTuple - 1];
            int[] indexes = new int[numberWordPerTuple - 1];

            // Start of the word in builder, set when its first character is appended and copied
            // into indexes when the word ends.
            var idxStart = 0;

            // newWord is true only for the one iteration in which a separator has just closed a
            // non-empty word.
            bool newWord = false;
            bool lastWasSeparator = false;

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (IsValidLetter(c))
                {
                    builder.Append(Char.ToLowerInvariant(c));
                    lastWasSeparator = false;
                    newWord = false;

                    // Only the first character of a word records its position, so later characters
                    // of the same word leave idxStart unchanged.
                    if (builder.Length == 1)
                    {
                        idxStart = i;
                    }
                }
                else
                {
                    // discardedChar receives every non-word character, including each one in a run
                    // of separators, before the word logic runs.
                    if(discardedChar != null)
                    {
                        discardedChar(c);
                    }

                    // A word shorter than minCharsPerWord is dropped here, so it never enters the
                    // window; the words on either side of it become neighbours in the next tuple.
                    if (builder.Length < minCharsPerWord)
                    {
                        builder.Clear();
                    }

                    // The builder.Length check means that a run of separators, or a word just
                    // dropped for being short, closes no word.
                    if (!lastWasSeparator && builder.Length > 0)
                    {
                        newWord = true;
                    }

                    lastWasSeparator = true;
                }


                if (newWord)
                {
                    // No tuple is emitted until the window is full, which is signalled by
                    // previousWords[0], the last slot filled by the shifts. The end index is i,
                    // the separator that closed the newest word.
                    if (!string.IsNullOrEmpty(previousWords[0]))
                    {
                        wordTupleFound(string.Join(" ", previousWords) + " " + builder.ToString(), indexes[0], i); 
                    }

                    // Shifts the window left by one, dropping the oldest word, so the last slot is
                    // free for the word just completed.
                    for (int j = 0; j < numberWordPerTuple - 2; j++)
                    {
                        indexes[j] = indexes[j + 1];
                        previousWords[j] = previousWords[j + 1];
                    }

                    previousWords[numberWordPerTuple - 2] = builder.ToString();
                    indexes[numberWordPerTuple - 2] = idxStart;

                    builder.Clear();
                    newWord = false;
                }

                // abort is polled after every character; breaking still runs the flush below, so a
                // partly read word can complete one more tuple.
                if (abort != null)
                {
                    if (abort())
                    {
                        break;
                    }
                }
            }

            // The last word has no separator after it, so the length filter is repeated here and,
            // if the word is kept, it completes one final tuple.
            if (builder.Length < minCharsPerWord)
            {
                builder.Clear();
            }

            if (!string.IsNullOrEmpty(previousWords[0]) && builder.Length > 0)
            {
                string tuple = string.Join(" ", previousWords) + " " + builder.ToString();
                // The end is derived from the joined tuple length, which matches the span in the
                // text only when each pair of words was separated by exactly one character.
                wordTupleFound(tuple, indexes[0], indexes[0] + tuple.Length);
            }
        }

        /// <summary>
        /// Emits each pair of neighbouring kept words as "first second", lowercased, from the start
        /// of the first word to the separator after the second. It follows the scanning rules of
        /// IterateWordTuplesEx with a fixed window of one previous word held in prevStr and
        /// prevIdx. Example: "Big red fox" gives ("big red", 0, 7) at the space before "fox", and
        /// then ("red fox", 4, 11) after the loop.
        /// </summary>
        public static void IterateWordTuples(string text, Action<string, int, int> wordTupleFound, Func<bool> abort = null, int minCharsPerWord = 1)
        {
            StringBuilder builder = new StringBuilder(10);
            // Stays empty until the first word ends; the Length check below uses this so that the
            // first word completes no pair.
            var prevStr = "";

            var prevIdx = 0;
            var idxStart = 0;

            bool newWord = false;
            bool lastWasSeparator = false;

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (IsValidLetter(c))
                {
                    builder.Append(Char.ToLowerInvariant(c));
                    lastWasSeparator = false;
                    newWord = false;

                    if (builder.Length == 1)
                    {
                        idxStart = i;
                    }
                }
                else
                {
                    if (builder.Length < minCharsPerWord)
                    {
                        builder.Clear();
                    }

                    if (!lastWasSeparator && builder.Length > 0)
                    {
                        newWord = true;
                    }

                    lastWasSeparator = true;
                }


                if (newWord)
                {
                    // The first completed word only fills prevStr and prevIdx; every later word
                    // forms a pair with the word before it.
                    if (prevStr.Length > 0)
                    {
                        wordTupleFound(prevStr + " " + builder.ToString(), prevIdx, i);
                    }

                    prevStr = builder.ToString();
                    prevIdx = idxStart;

                    builder.Clear();
                    newWord = false;
                }

                if (abort != null)
                {
                    if (abort())
                    {
                        break;
                    }
                }
            }

            if (builder.Length < minCharsPerWord)
            {
                builder.Clear();
            }

            if (prevStr.Length > 0 && builder.Length > 0)
            {
                // The last word is paired with prevStr; its end is prevIdx plus the length of the
                // joined pair, so "red fox" starting at 4 ends at 11.
                wordTupleFound(prevStr + " " + builder.ToString(), prevIdx, prevIdx + (prevStr + " " + builder?.ToString())?.Length ?? 0);
            }
            else if(builder.Length > 0 && text.Length <= builder.Length + 1)
            {
                // Reached only when no pair was formed and a word runs to the end of a text that
                // is at most one character longer than that word, such as "hello" or " hello"; the
                // word is reported alone with prevIdx, still 0, as its start. A word followed by a
                // separator, as in "hello.", was already moved to prevStr and nothing is reported.
                wordTupleFound(builder.ToString(), prevIdx, prevIdx + builder.Length);
            }
        }

        /// <summary>
        /// Reports each kept word, lowercased, with its start and the index of the separator that
        /// closed it, or its start plus its length when it runs to the end of the text. Example:
        /// "Go, team!" gives ("go", 0, 2) and ("team", 4, 8); with minCharsPerWord 3, "go" is
        /// dropped.
        /// </summary>
        public static void IterateWords(string text, Action<string, int, int> wordFound, Func<bool> abort = null, int minCharsPerWord = 1)
        {
            StringBuilder builder = new StringBuilder(10);

            var idxStart = 0;

            bool newWord = false;
            bool lastWasSeparator = false;

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (IsValidLetter(c))
                {
                    builder.Append(Char.ToLowerInvariant(c));
                    lastWasSeparator = false;
                    newWord = false;

                    if (builder.Length == 1)
                    {
                        idxStart = i;
                    }
                }
                else
                {
                    if (builder.Length < minCharsPerWord)
                    {
                        builder.Clear();
                    }

                    if (!lastWasSeparator && builder.Length > 0)
                    {
                        newWord = true;
                    }

                    lastWasSeparator = true;
                }


                if (newWord)
                {
                    wordFound(builder.ToString(), idxStart, i);

                    builder.Clear();
                    newWord = false;
                }

                if (abort != null)
                {
                    if (abort())
                    {
                        break;
                    }
                }
            }

            // The final word has no closing separator, so the length filter is applied again
            // before it is reported.
            if (builder.Length < minCharsPerWord)
            {
                builder.Clear();
            }

            if (builder.Length > 0)
            {
                wordFound(builder.ToString(), idxStart, idxStart + builder.Length);
            }
        }

        /// <summary>
        /// Splits on one character and passes each part unchanged, with no indexes. Adjacent split
        /// characters produce empty parts, but nothing is reported after a final split character:
        /// "a,,b," gives "a", "" and "b".
        /// </summary>
        public static void IterateSplitParts(string text, Action<string> itemFound, char split)
        {
            StringBuilder builder = new StringBuilder(10);

            for(int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (c == split)
                {
                    itemFound(builder.ToString());
                    builder.Clear();
                }
                else
                {
                    builder.Append(c);
                }
            }

            if (builder.Length > 0)
            {
                itemFound(builder.ToString());
            }
        }

        /// <summary>
        /// Runs the async splitter synchronously: each callback is wrapped in an already completed
        /// task, so every await continues at once on this thread and Wait returns when the scan
        /// ends. An exception from itemFound comes out of Wait wrapped in an AggregateException.
        /// </summary>
        public static void IterateSplitPartsRemovingWithCleanUp(string text, Action<string, int, int> itemFound, char[] splitChars)
        {
            IterateSplitPartsRemovingWithCleanUpAsync(text, (s, i1, i2) =>
             {
                 itemFound(s, i1, i2);
                 return Task.FromResult(0);
             }, splitChars).Wait();
        }

        /// <summary>
        /// Lazy, so no scanning happens until the result is enumerated; splitChars is searched
        /// linearly for each character.
        /// </summary>
        public static IEnumerable<(string item, int start, int end)> IterateSplitPartsTrimmingWhiteSpace(string text, char[] splitChars)
        {
            return IterateSplitPartsTrimmingWhiteSpace(text, (c) =>
            {
                return splitChars.Contains(c);
            });
        }
        /// <summary>
        /// Runs the ReadOnlyMemory overload and turns each slice into a string, giving the same
        /// tuple shape as the string overload; unlike that overload, these items keep any control
        /// characters found inside a part.
        /// </summary>
        public static IEnumerable<(string item, int start, int end)> IterateSplitPartsTrimmingWhiteSpaceForTestOnly(string text, char[] splitChars)
        {
            return IterateSplitPartsTrimmingWhiteSpace(text.AsMemory(), (c) =>
            {
                return splitChars.Contains(c);
            }).Select(s => (s.Item1.ToString(), s.Item2, s.Item3));
        }

        /// <summary>
        /// Yields each part between split characters with leading whitespace skipped, control
        /// characters removed and trailing whitespace trimmed. Each part comes with the index of
        /// its first kept character and the index of the split character that ended it, or
        /// text.Length for the last part. Parts that are empty or whitespace-only are skipped.
        /// Control characters are removed inside a part while the indexes still cover them, so the
        /// item can be shorter than end minus start: splitting "x. a\tb." on '.' yields ("x", 0, 1)
        /// and ("ab", 3, 6).
        /// </summary>
        public static IEnumerable<(string item, int start, int end)> IterateSplitPartsTrimmingWhiteSpace(string text, Func<char, bool> isSplitChar)
        {
            // Remains -1 until the first character is kept; an item is yielded only after a
            // character was appended, so -1 never appears in output.
            int idxStart = -1;
            StringBuilder block = new StringBuilder(100);

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (isSplitChar(c))
                {
                    // TrimEnd is enough because leading whitespace never enters the block.
                    var trimmed = block.ToString().TrimEnd();

                    if(!string.IsNullOrWhiteSpace(trimmed))
                    {
                        yield return (trimmed, idxStart, i);
                    }

                    block.Clear();
                }
                else if (block.Length == 0 && Char.IsWhiteSpace(c))
                {
                
                }else if (Char.IsControl(c)) //we simply dump control chair
                {

                }
                else
                {
                    if (block.Length == 0)
                    {
                        idxStart = i;
                    }

                    block.Append(c);
                }
            }

            if (block.Length > 0)
            {
                // The last part has no split character after it, so its end is text.Length; no
                // whitespace-only test is needed because a block always starts with a character
                // that is neither whitespace nor control.
                yield return (block.ToString().TrimEnd(), idxStart, text.Length);
            }
        }

        /// <summary>
        /// Follows the same splitting rules as the string overload, but each item is a slice of
        /// text rather than a copy. The block list only records whether and where a part has
        /// started. The slice runs from the first kept character to the split index, so it keeps
        /// any control characters inside the part; TrimEnd then removes trailing whitespace from
        /// the slice.
        /// </summary>
        public static IEnumerable<(ReadOnlyMemory<char> item, int start, int end)> IterateSplitPartsTrimmingWhiteSpace(ReadOnlyMemory<char> text, Func<char, bool> isSplitChar)
        {
            int idxStart = -1;
            List<char> block = new List<char>(100);

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text.Span[i];

                if (isSplitChar(c))
                {
                    // block becomes non-empty only after a character that is neither whitespace
                    // nor control, so whitespace-only parts are never yielded.
                    if(block.Count > 0)
                    {
                        yield return (text.Slice(idxStart, i - idxStart).TrimEnd(), idxStart, i);
                        block.Clear();
                    }
                }
                else if (block.Count == 0 && Char.IsWhiteSpace(c))
                {

                }
                else if (Char.IsControl(c)) //we simply dump control chair
                {

                }
                else
                {
                    if (block.Count == 0)
                    {
                        idxStart = i;
                    }

                    block.Add(c);
                }
            }

            if (block.Count > 0)
            {
                // The final part runs from its first kept character to the end of text and is
                // trimmed in the same way.
                yield return (text.Slice(idxStart, text.Length - idxStart).TrimEnd(), idxStart, text.Length);
            }
        }

        /// <summary>
        /// Compares two texts by their word characters only, ignoring every separator and letter
        /// case, so "Hello, world!" matches "hello world" and also "helloworld". Each index skips
        /// separators on its own; the continue re-reads both sides, so one text can skip several
        /// characters while the other waits. '\0' marks the end of a text.
        /// </summary>
        public static bool SameWords(string text1, string text2)
        {
            var l = 0;
            var r = 0;

            while(true)
            {
                var left = l < text1.Length ? text1[l] : '\0';
                var right = r < text2.Length ? text2[r] : '\0';

                if(left != '\0' && !IsValidLetter(left)) { ++l; continue; }
                if (right != '\0' && !IsValidLetter(right)) { ++r; continue; }

                // Both texts ended together, so every word character matched.
                if (left == '\0' && right == '\0') { return true; }
                // If only one text has ended, its '\0' differs from the other side's character in
                // either case, and the method returns false.
                if(left != right)
                {
                    // Case is compared with ToUpperInvariant, so culture-specific case rules do
                    // not apply.
                    if(Char.ToUpperInvariant(left) != Char.ToUpperInvariant(right))
                    {
                        return false;
                    }
                }

                ++l;
                ++r;
            }
        }

        /// <summary>
        /// Counts maximal runs of word characters. IsValidLetter accepts '-', '\'' and '@', so
        /// "e-mail me@home" counts as 2.
        /// </summary>
        public static int CountWords(string text)
        {
            int result = 0;

            bool newWord = false;
            foreach (char c in text)
            {
                if(IsWordSepChar(c))
                {
                    newWord = false;
                }
                else if(newWord == false)
                {
                    ++result;
                    newWord = true;
                }
            }

            return result;
        }
        /// <summary>
        /// Counts only the words of sentences that have at least minSentenceWords words, where a
        /// sentence ends at any character that IsValidLetter flags as a sentence break. Example
        /// with the default 3: "Hi there. This is a test." adds nothing for the first sentence (2
        /// words) and 4 for the second, returning 4.
        /// </summary>
        public static int CountWordsContainedInSentence(string text, int minSentenceWords = 3)
        {
            int result = 0;
            var currWordsInSentence = 0;

            bool newWord = false;
            foreach (char c in text)
            {
                if (IsValidLetter(c, out bool wordBreak))
                {
                    if (newWord == false)
                    {
                        ++currWordsInSentence;
                        newWord = true;
                    }
                }
                else
                {
                    // Only sentence breaks such as '.', '?' or a newline close the sentence;
                    // spaces and commas just end the current word.
                    if(wordBreak)
                    {
                        if(currWordsInSentence >= minSentenceWords)
                        {
                            result += currWordsInSentence;
                        }
                        currWordsInSentence = 0;
                    }

                    newWord = false;
                }
            }

            // The text may end without a sentence break, so the last sentence is checked here.
            if (currWordsInSentence >= minSentenceWords)
            {
                result += currWordsInSentence;
            }

            return result;
        }

        /// <summary>
        /// Works like CountWordsContainedInSentence, but a word counts only if IsValidWordCounts
        /// accepts its letter, digit and symbol counts with a 40-character limit. A run such as
        /// "aaaaaaaaa" or a lone digit therefore adds nothing to its sentence, and the sentence
        /// threshold applies to accepted words only. Characters that IsValidLetter accepts but that
        /// are neither letters nor digits, such as '-' or '#', count as symbols.
        /// </summary>
        public static int CountWordsContainedInSentenceEx(ReadOnlySpan<char> text, int minSentenceWords = 3)
        {
            int result = 0;
            var currWordsInSentence = 0;

            int letters = 0;
            int digits = 0;
            int symbols = 0;
            // firstChar uses '\0' to mean not yet set, and hasDistinct becomes true at the first
            // character that differs from it; together they feed the repeated-character check.
            char firstChar = '\0';
            bool hasDistinct = false;
            int length = 0;

            bool newWord = false;

            foreach (char c in text)
            {
                bool isLetter = char.IsLetter(c);
                bool isDigit = char.IsDigit(c);

                if (IsValidLetter(c, out bool wordBreak))
                {
                    if (newWord == false)
                    {
                        newWord = true;

                        // All per-word counters are reset at the first character of each word.
                        length = 
                        symbols = 
                        digits = 
                        letters = 0;

                        hasDistinct = false;
                        firstChar = default;
                    }

                    length++;

                    if(isLetter)
                    {
                        letters++;
                    }
                    else if(isDigit)
                    {
                        digits++;
                    }
                    else
                    {
                        symbols++;
                    }

                    if(firstChar == default)
                    {
                        firstChar = c;
                    }
                    else if(!hasDistinct)
                    {
                        if (c != firstChar)
                        {
                            hasDistinct = true;
                        }
                    }
                }
                else
                {
                    // The word is judged at the first non-word character after it, before any
                    // sentence break closes the sentence, so a word directly followed by '.' still
                    // counts toward that sentence.
                    if (newWord == true)
                    {
                        if(IsValidWordCounts(letters, digits, symbols, hasDistinct, length, 40, out _))
                        {
                            currWordsInSentence++;
                        }

                        newWord = false;
                    }

                    if (wordBreak)
                    {
                        if (currWordsInSentence >= minSentenceWords)
                        {
                            result += currWordsInSentence;
                        }

                        currWordsInSentence = 0;
                    }
                }
            }

            // A word that runs to the end of the text is judged here, before the last sentence is
            // checked.
            if(newWord == true)
            {
                if (IsValidWordCounts(letters, digits, symbols, hasDistinct, length, 40, out _))
                {
                    currWordsInSentence++;
                }
            }

            if (currWordsInSentence >= minSentenceWords)
            {
                result += currWordsInSentence;
            }

            return result;
        }

        /// <summary>
        /// Accepts only Unicode letters (uppercase, lowercase, titlecase, modifier and other
        /// letters) and letter numbers, so unlike IsValidLetter it rejects digits, symbols, '-' and
        /// '\''. The leading switch answers common punctuation and whitespace without a category
        /// lookup; none of those characters is a letter in any case.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsValidLetterForDehyphenation(char c)
        {
            switch (c)
            {
                case ' ':
                case '\r':
                case '\n':
                case '!':
                case '"':
                case ',':
                case '.':
                case ':':
                case ';':
                case '?':
                case '|':
                case '\u00A0': return false;
            }

            var category = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);

            // Relies on the UnicodeCategory enum order, in which the five letter categories come
            // first, from UppercaseLetter to OtherLetter.
            if(category <= System.Globalization.UnicodeCategory.OtherLetter || category == System.Globalization.UnicodeCategory.LetterNumber)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the sentence-break flag for callers that only need the word test.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsValidLetter(char c)
        {
            return IsValidLetter(c, out var _);
        }

        /// <summary>
        /// Decides whether c belongs to a word and, for a non-word character, whether it ends a
        /// sentence. The two switches decide the listed characters directly, and every other
        /// character is decided by its Unicode category. Letters, digits, letter numbers, connector
        /// and dash punctuation, symbols and unassigned code points join words. Quotes, brackets,
        /// space separators and other numbers such as '²' separate words. Every remaining category,
        /// including control characters, marks, surrogates and other punctuation, separates words
        /// and also counts as a sentence break.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsValidLetter(char c, out bool isSentenceBreak)
        {
            switch (c)
            {
                // These become word characters before the category test; '’' would otherwise fall
                // under final quote punctuation and split a word such as "don’t", and '\'' would
                // be other punctuation and end a sentence.
                case  '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '*':
                case '+':
                case '-':
                case '/':
                case '=':
                case '@':
                case '_':
                case '`':
                case '´':
                case '’':
                    isSentenceBreak = false;
                    return true;
            }

            switch (c)
            {
                // Each of these would get a different answer from its category: ',' and '"' are
                // other punctuation (a sentence break), '|' is a math symbol (a word character)
                // and '\t' is a control character, so listing them makes them plain word
                // separators.
                case ' ':
                case ',':
                case '\t':
                case '\u00A0':
                case '"':
                case '|':
                    isSentenceBreak = false;
                    return false;

                case '!':
                case '.':
                case '?':
                case ';':
                case ':':
                case '\n':
                case '\r':
                    isSentenceBreak = true;
                    return false;
            }

            var category = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);

            switch (category)
            {
                case System.Globalization.UnicodeCategory.InitialQuotePunctuation:
                case System.Globalization.UnicodeCategory.FinalQuotePunctuation:
                case System.Globalization.UnicodeCategory.ClosePunctuation:
                case System.Globalization.UnicodeCategory.OpenPunctuation:
                case System.Globalization.UnicodeCategory.SpaceSeparator:
                case System.Globalization.UnicodeCategory.OtherNumber:
                    isSentenceBreak = false;
                    return false;

                //we include only certain chars
                case System.Globalization.UnicodeCategory.UppercaseLetter:
                case System.Globalization.UnicodeCategory.LowercaseLetter:
                case System.Globalization.UnicodeCategory.TitlecaseLetter:
                case System.Globalization.UnicodeCategory.ModifierLetter:
                case System.Globalization.UnicodeCategory.OtherLetter:
                case System.Globalization.UnicodeCategory.DecimalDigitNumber:
                case System.Globalization.UnicodeCategory.LetterNumber:
                case System.Globalization.UnicodeCategory.ConnectorPunctuation:
                case System.Globalization.UnicodeCategory.DashPunctuation:
                case System.Globalization.UnicodeCategory.MathSymbol:
                case System.Globalization.UnicodeCategory.CurrencySymbol:
                case System.Globalization.UnicodeCategory.ModifierSymbol:
                case System.Globalization.UnicodeCategory.OtherSymbol:
                case System.Globalization.UnicodeCategory.OtherNotAssigned:
                    isSentenceBreak = false;
                    return true;
            }

            // Reached for control characters, marks, surrogate halves, private-use characters and
            // other punctuation not listed above; each one ends a sentence.
            isSentenceBreak = true;
            return false;
        }

        /// <summary>
        /// Treats every character as a word character except those listed. Space, comma, angle
        /// brackets and the no-break space separate words, while sentence punctuation, newlines and
        /// '"' separate words and end a sentence. Unlike IsValidLetter, tabs, brackets and all
        /// symbols count as word characters.
        /// </summary>
        public static bool LegacyExpressionListIsValidLetter(char c, out bool isSentenceBreakChar)
        {
            //first test. If key should be avoid return false
            switch (c)
            {
                case ' ':
                case ',':
                case '<':
                case '>':
                case '\u00A0':
                   isSentenceBreakChar = false;
                   return false;

                case '!':
                case '.':
                case '?':
                case ';':
                case ':':
                case '\n':
                case '\r':
                case '"':
	           isSentenceBreakChar = true;
                   return false;
            }

            //second test. If key in alphabet return true
	    isSentenceBreakChar = false;

            return true;
        }

        /// <summary>
        /// Simply the negation of IsValidLetter, so every non-word character counts, whether or not
        /// it ends a sentence.
        /// </summary>
        public static bool IsWordSepChar(char c)
        {
            return !IsValidLetter(c);
        }

        /// <summary>
        /// Keeps word characters, turns each run of other characters into a single space, trims,
        /// and lowercases with the culture-sensitive ToLower(). Example: "  Hello,  World! " gives
        /// "hello world". The span overload lowers with ToLowerInvariant instead, so the two can
        /// differ for letters whose case mapping depends on the current culture.
        /// </summary>
        public static string NormalizeAndClearText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            StringBuilder content = new StringBuilder(text.Length);

            // Set after a separator has been written, so the rest of that run of separators writes
            // nothing.
            bool ignorestate = false;

            foreach (char c in text)
            {
                if (IsValidLetter(c))
                {
                    content.Append(c);
                    ignorestate = false;
                }
                else
                {
                    if (!ignorestate)
                    {
                        content.Append(' ');
                    }
                    ignorestate = true;
                }
            }

            return content.ToString().Trim().ToLower();
        }

        /// <summary>
        /// Produces the same result shape in a pooled buffer. lastWasSpace starts true, so leading
        /// separators write nothing; letters are lowered with ToLowerInvariant as they are copied,
        /// and runs of separators collapse to one space. Each input character writes at most one
        /// output character, so a buffer of text.Length is always large enough.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string NormalizeAndClearText(ReadOnlySpan<char> text)
        {
            if (text.IsEmpty) return string.Empty;

            var buffer = ArrayPool<char>.Shared.Rent(text.Length);
            int index = 0;
            bool lastWasSpace = true;

            try
            {
                foreach (var c in text)
                {
                    if (IsValidLetter(c))
                    {
                        buffer[index++] = char.ToLowerInvariant(c);
                        lastWasSpace = false;
                    }
                    else if (!lastWasSpace)
                    {
                        buffer[index++] = ' ';
                        lastWasSpace = true;
                    }
                }

                // Trim trailing space
                if (index > 0 && lastWasSpace) index--;

                // Rent can return a larger array, so only the first index characters are used; the
                // string copies them before finally returns the buffer to the pool.
                return index == 0 ? string.Empty : new string(buffer, 0, index);
            }
            finally
            {
                ArrayPool<char>.Shared.Return(buffer);
            }
        }

        public static string SearchEngineNormalizeText(string text)
        {
           return text;
        }

        /// <summary>
        /// Hashes the characters up to the first '\0' with two accumulators seeded with 5381, each
        /// step computing hash * 33 XOR c; hash1 takes the characters at even offsets and hash2
        /// those at odd offsets. fixed yields the characters followed by a terminating '\0', which
        /// ends the loop, and an embedded '\0' ends it too, so later characters do not change the
        /// result. The value depends only on the characters, so it is the same in every process,
        /// unlike string.GetHashCode on .NET Core.
        /// </summary>
        public static unsafe int GetHashCode(string text)
        {
            fixed (char* src = text)
            {
                int hash1 = 5381;
                int hash2 = hash1;

                int c;
                char* s = src;
                while ((c = s[0]) != 0)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ c;
                    c = s[1];
                    // An odd-length string stops here after its last character went into hash1.
                    if (c == 0)
                        break;
                    hash2 = ((hash2 << 5) + hash2) ^ c;
                    s += 2;
                }

                // Combines the two accumulators with int arithmetic, which wraps on overflow
                // unless checked arithmetic is enabled.
                return hash1 + (hash2 * 1566083941);
            }
        }

        /// <summary>
        /// Builds a 64-bit value from two 32-bit hashes: the first Length / 2 characters (the
        /// shorter half for odd lengths) fill the high 32 bits and the rest fill the low 32 bits.
        /// For "abcde" the halves are "ab" and "cde".
        /// </summary>
        public static long GetHashCodeInt64(string input)
        {
            string firstHalf = input.Substring(0, input.Length / 2);
            string secondHalf = input.Substring(input.Length / 2);

            // The cast to uint stops a negative second hash from sign-extending and setting every
            // high bit through the OR.
            return ((long)GetHashCode(firstHalf) << 32) | (uint)GetHashCode(secondHalf);
        }

        /// <summary>
        /// XORs the two half hashes after widening both to long; since both are sign-extended, the
        /// high 32 bits of the result are either all zero or all one, so it carries no more
        /// information than a 32-bit value.
        /// </summary>
        public static long GetHashCodeInt642(string input)
        {
            string firstHalf = input.Substring(0, input.Length / 2);
            string secondHalf = input.Substring(input.Length / 2);

            return ((long)GetHashCode(firstHalf)) ^ GetHashCode(secondHalf);
        }

        /// <summary>
        /// Folds the built-in string.GetHashCode into 16 bits by XORing its high and low halves;
        /// that built-in hash is randomized per process on .NET Core, so this value can change
        /// between runs, unlike GetHashCode above.
        /// </summary>
        public static short GetHashCodeInt16(string input)
        {
            int hash = input.GetHashCode();

            short firstHalf = (short)(hash >> 16);
            short secondHalf = (short)(hash & 65535);

            return (short)(firstHalf ^ secondHalf);
        }

        /// <summary>
        /// Copies the raw UTF-16 code units, two bytes per char in the machine's byte order; on a
        /// little-endian machine "A" gives 0x41, 0x00.
        /// </summary>
        public static byte[] GetBytesCopy(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);

            

            return bytes;
        }

        /// <summary>
        /// Keeps only the low 8 bits of each char, one byte per char: ASCII and Latin-1 characters
        /// keep their code, while '€' (U+20AC) becomes 0xAC.
        /// </summary>
        public static byte[] GetBytesDumb(string str)
        {
            byte[] bytes = new byte[str.Length];

            for (int i =0; i < str.Length; ++i)
            {
                bytes[i] = (byte)str[i];
            }

            return bytes;
        }

        /// <summary>
        /// Rejoins lines that were broken inside a sentence. After line endings are unified and
        /// tabs deleted, a line is merged with the next remaining line when the current line is
        /// non-empty and does not end in '.', '!', '?' or '-', and the next line starts with a
        /// letter. Lines merged away are replaced by the marker "\0" and removed at the end.
        /// </summary>
        public static string FixBrokenText(string text)
        {
            var specialChars = new char[] { '.', '!', '?', '-'};

            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "");
            text = text.Replace("\t", "");

            var lines = text.Split('\n');
            // j is the distance from line i to the next line that has not been merged away.
            int j = 1;

            for (int i = 0; i < lines.Length - 1; ++i)
            {
                j = 1;

                var currLine = lines[i];
                string nextLine;

                // Skips lines already merged away. If every later line is a marker, the loop stops
                // with nextLine still "\0", whose first character is not a letter, so no merge
                // follows.
                do
                {
                    nextLine = lines[i + j];
                    if (nextLine == "\0")
                    {
                        ++j;
                    }

                } while (nextLine == "\0" && (i + j) < lines.Length);

                if (!string.IsNullOrEmpty(currLine)
                    && currLine != "\0"
                    && !specialChars.Contains(currLine.TrimEnd().LastOrDefault())
                    && !string.IsNullOrEmpty(nextLine)
                    && Char.IsLetter(nextLine.TrimStart().FirstOrDefault()))
                {
                    // After a merge, --i makes the loop test the merged line again against the
                    // line after the one just consumed, so a sentence spread over many lines
                    // becomes one line. Example: "The cat", "sat down.", "Next" becomes "The cat
                    // sat down." and "Next", since the merged line now ends with '.'.
                    lines[i] = currLine.TrimEnd() + " " + nextLine.TrimStart();
                    lines[i + j] = "\0";
                    --i;
                }
            }

            // Empty lines are never merged and remain as entries, so paragraph breaks survive the
            // join; the final Trim removes blank lines at either end.
            return string.Join("\n", lines.Where(w => w != "\0")).Trim();
        }

        /// <summary>
        /// Returns the first run of letters as defined by IsValidLetterForDehyphenation, skipping
        /// only leading whitespace, and sets idx to its start. If a character that is neither
        /// whitespace nor a letter comes before any letter, it returns "" with idx -1: "  word, x"
        /// gives "word" with 2, while "  (word" gives "" with -1. Empty or all-whitespace text also
        /// gives "" and -1.
        /// </summary>
        public static string GetFirstWord(string text, out int idx)
        {
            StringBuilder sb = new StringBuilder();
            bool hasStart = false;
            idx = -1;

            for (int i =0; i < text.Length; ++i)
            {
                var c = text[i];

                if (IsValidLetterForDehyphenation(c))
                {
                    if(hasStart == false)
                    {
                        idx = i;
                        hasStart = true;
                    }

                    sb.Append(c);
                }
                else
                {
                    if(hasStart)
                    {
                        return sb.ToString();
                    }

                    if(!Char.IsWhiteSpace(c))
                    {
                        break;
                    }
                }
            }

            return sb.ToString();
        }

        public static string FixBrokenText2(string text)
        {
            var specialChars = new char[] { '.', '!', '?' };

            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "");
            text = text.Replace("\t", "");

            StringBuilder sb = new StringBuilder(text.Length);


            for (int i = 0; i < text.Length; ++i)
            {
                var currChar = text[i];

                if (currChar == '\n')
                {

                }
                else
                {
                    sb.Append(currChar);
                }
            }

            return "";
        }

        /// <summary>
        /// Returns true at the first Char.IsLetter character; null, "" and text with no letter give
        /// false.
        /// </summary>
        public static bool IsValidWord(string word)
        {
            if(word == null)
            {
                return false;
            }

            if(word.Length == 0)
            {
                return false;
            }

            foreach(char c in word)
            {
                if(Char.IsLetter(c))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requires at least one letter and rejects a word in which two characters that are neither
        /// letters nor digits occur with no letter between them; digits do not reset that state. So
        /// "a-b" passes, while "a--b" and "a-1-b" fail.
        /// </summary>
        public static bool IsValidWordEx(string word)
        {
            if (word == null)
            {
                return false;
            }

            if (word.Length == 0)
            {
                return false;
            }

            bool isLastError = false;
            bool hasLetter = false;

            foreach (char c in word)
            {
                if (Char.IsLetter(c))
                {
                    hasLetter = true;

                    isLastError = false;
                }
                else if(Char.IsDigit(c))
                {

                }
                else
                {
                    if(isLastError == true)
                    {
                        return false;
                    }

                    isLastError = true;
                }
            }

            return hasLetter;
        }

        /// <summary>
        /// Counts letters, digits and all other characters across the whole word, records whether
        /// any character differs from the first, and leaves the verdict to IsValidWordCounts.
        /// Example: "2024" has 4 digits and no symbols and passes, while "7" fails for having fewer
        /// than 2 digits.
        /// </summary>
        public static bool IsValidWordForExpression(ReadOnlySpan<char> word, int maxWordSizeAllowed = 40)
        {
            if (word.Length == 0)
            {
                return false;
            }

            int cntLetters = 0;
            int cntDigits = 0;
            int cntSymbols = 0;

            // Nullable so that no character value has to serve as the not-yet-set marker.
            char? firstChar = null;
            bool hasDistinct = false;

            foreach (char c in word)
            {
                if (Char.IsLetter(c))
                {
                    cntLetters++;
                }
                else if (Char.IsDigit(c))
                {
                    cntDigits++;
                }
                else
                {
                    cntSymbols++;
                }

                if(firstChar == null)
                {
                    firstChar = c;
                }
                else if(hasDistinct == false)
                {
                    if(c != firstChar)
                    {
                        hasDistinct = true;
                    }
                }
            }

            if(IsValidWordCounts(cntLetters, cntDigits, cntSymbols, hasDistinct, word.Length, maxWordSizeAllowed, out _) == false)
            {
                return false;
            } 

            return true;
        }

        /// <summary>
        /// Same logic as the span overload, applied to a string.
        /// </summary>
        public static bool IsValidWordForExpression(string word, int maxWordSizeAllowed = 40)
        {
            if (word.Length == 0)
            {
                return false;
            }

            int cntLetters = 0;
            int cntDigits = 0;
            int cntSymbols = 0;

            char? firstChar = null;
            bool hasDistinct = false;

            foreach (char c in word)
            {
                if (Char.IsLetter(c))
                {
                    cntLetters++;
                }
                else if (Char.IsDigit(c))
                {
                    cntDigits++;
                }
                else
                {
                    cntSymbols++;
                }

                if (firstChar == null)
                {
                    firstChar = c;
                }
                else if (hasDistinct == false)
                {
                    if (c != firstChar)
                    {
                        hasDistinct = true;
                    }
                }
            }

            if (IsValidWordCounts(cntLetters, cntDigits, cntSymbols, hasDistinct, word.Length, maxWordSizeAllowed, out _) == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Applies its checks in order and returns at the first that decides; discardReason tells
        /// which check decided, with 0 meaning accepted. Length must be 1 to maxWordSizeAllowed,
        /// more than 8 characters all equal to the first are rejected, and any letter then accepts.
        /// Without letters a word needs digits; digits alone must number 2 to 10, and digits plus
        /// symbols may not exceed 12. Examples: "7" fails with 4, "#" with 3 and "1234-5678-9012"
        /// (12 digits, 2 symbols) with 5, while "12345" and "3.14" pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsValidWordCounts(int cntLetters, int cntDigits, int cntSymbols, bool hasDistinct, int length, int maxWordSizeAllowed, out int discardReason)
        {
            if (length == 0 || length > maxWordSizeAllowed)
            {
                discardReason = 1;
                return false; // Empty or too long
            }

            // This check comes before the letter check, so "aaaaaaaaa" (9 equal letters) is
            // rejected although it has letters, while "aaaaaaaa" (8) is accepted.
            if (!hasDistinct && length > 8)
            {
                discardReason = 2; //hmm "exesssss","aaaaaaaaa34" hm bad cases
                return false; // Repetitive character spam
            }

            if (cntLetters > 0)
            {
                discardReason = 0;
                return true; // Any sign of actual language content
            }

            if (cntDigits == 0)
            {
                discardReason = 3;
                return false; // No digits, no letters, probably random garbage
            }

            if (cntSymbols == 0)
            {
                if (cntDigits < 2 || cntDigits > 10)
                {
                    discardReason = 4;
                    return false;
                }
            }

            if (cntSymbols + cntDigits > 12)
            {
                discardReason = 5;
                return false; // Too many symbols/digits, likely hash/UUID
            }

            // Otherwise, it's probably fine
            discardReason = 0;
            return true;
        }

        /// <summary>
        /// This code does not seem right
        /// </summary>        
        [Obsolete("This code does not seem right")]
        public static int CountValidWords(string text)
        {
            // Counts the parts of text between the characters of SentenceSeparatorChars that are
            // neither empty nor whitespace-only, using the synchronous splitter.
            var count = 0;

            IterateSplitPartsRemovingWithCleanUp(text, (w, _, __) =>
            {
                ++count;
            }, TextUtils.SentenceSeparatorChars);

            return count;
        }

        /// <summary>
        /// Judges a decoded string by its share of odd characters: control characters other than
        /// newline, tab, carriage return, vertical tab (11) and form feed (12), plus unassigned
        /// code points. It returns true when their count plus the initial 1 in controlCount is
        /// below a tenth of the regular characters. With no odd characters, 20 regular ones give 1
        /// / 20 = 0.05 (true), while 10 give exactly 0.1 (false). Text with no regular characters,
        /// including "", returns false.
        /// </summary>
        public static bool DetectValidUTF8(string text)
        {
            var controlCount = 1;
            var unassignedCount = 0;
            var regularCount = 0;

            foreach (char c in text)
            {
                if (c == '\n'
                   || c == '\t'
                   || c == '\r'
                   || c == 11
                   || c == 12)
                {
                    regularCount++;
                }
                else if (Char.IsControl(c))
                {
                    controlCount++;
                }
                else if (Char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherNotAssigned)
                {
                    unassignedCount++;
                }
                else
                {
                    regularCount++;
                }
            }

            // Decimal division keeps the comparison with 0.1 exact, so a ratio of exactly one
            // tenth is never rounded below the limit.
            return regularCount > 0 && (controlCount + unassignedCount) / (decimal)regularCount < 0.1M;
        }

        public static void BuildTextWidthBlocks(string text)
        {
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "");
            text = text.Replace("\t", "");

            var lines = text.Split('\n');
            var lineLen = new List<int>(lines.Length);

            for (int i = 0; i < lines.Length - 1; ++i)
            {
                var line = lines[i];
                int len = line.Length;

                if(len < 20 || len > 200)
                {
                    continue;
                }

                lineLen.Add(len);
            }
        }

        public static bool IsLegalUnicode(string str)
        {
            for (int i = 0; i < str.Length; ++i)
            {
            }

            return true;
        }

        /// <summary>
        /// Drops only '\0' characters; every other character, including other control characters,
        /// is kept, and null or "" is returned as given.
        /// </summary>
        public static string RemoveInvalidUtf8Chars(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            var validChars = new StringBuilder();

            foreach (var ch in input)
            {
                if (ch == '\0') // Skip invalid UTF-8 characters
                    continue;

                validChars.Append(ch);
            }

            return validChars.ToString();
        }

        /// <summary>
        /// Looks at letters only and requires the uppercase share to be strictly above threshold: 9
        /// uppercase of 10 letters gives 0.9, which is not above the default 0.9, so the result is
        /// false. Text with no letters returns false.
        /// </summary>
        public static bool IsMostlyUppercase(string paragraph, double threshold = 0.9)
        {
            if (string.IsNullOrEmpty(paragraph))
                return false;

            var letters = paragraph.Where(char.IsLetter).ToArray();
            if (letters.Length == 0)
                return false;

            int uppercaseCount = letters.Count(char.IsUpper);
            return (double)uppercaseCount / letters.Length > threshold;
        }

        /// <summary>
        /// Share of characters that are neither letters, digits nor whitespace: "a!b?" gives 2 / 4
        /// = 0.5. Null or whitespace-only text returns 0 before the division, so total is never
        /// zero there.
        /// </summary>
        public static double GetSymbolPercentage(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;

            int total = text.Length;
            int alphanumericWithSpaces = text.Count(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c));
            int symbols = total - alphanumericWithSpaces;

            return (double)symbols / total;
        }

        /// <summary>
        /// Strictly greater than threshold: "a!b?" at 0.5 is excessive with the default 0.4, while
        /// "ab!" at about 0.33 is not.
        /// </summary>
        public static bool HasExcessiveSymbols(string text, double threshold = 0.4)
        {
            return GetSymbolPercentage(text) > threshold;
        }

        /// <summary>
        /// Accepts standard or URL-safe Base64, with or without padding, and reports failure by
        /// returning false rather than throwing; bytes is null whenever false is returned. Interior
        /// spaces become '+', restoring a '+' that form-style URL decoding turned into a space.
        /// </summary>
        public static bool TryDecodeBase64(string s, out byte[] bytes)
        {
            bytes = null!;
            if (string.IsNullOrWhiteSpace(s)) return false;

            // strip zero-width/BOM and surrounding whitespace, normalize URL-safe variants
            s = s.Trim()
                .Replace("\uFEFF", "").Replace("\u200B", "") // BOM + ZWSP
                .Replace(" ", "+"); // defensive

            // URL-safe -> standard
            s = s.Replace('-', '+').Replace('_', '/');

            // pad to multiple of 4
            var mod = s.Length % 4;
            // Example: a 6-character string has mod 2 and gets "==" to reach 8. A length with mod
            // 1 gets "===", which Base64 never allows, so decoding throws and the method returns
            // false.
            if (mod != 0) s = s.PadRight(s.Length + (4 - mod), '=');

            try
            {
                // Any decoding failure, such as a character outside the Base64 alphabet, is caught
                // and reported as false.
                bytes = Convert.FromBase64String(s);
                return true;
            }
            catch
            {
                return false;
            }
        }


       /// <summary>
       /// Public, writable arrays; CountValidWords reads SentenceSeparatorChars on every call, so
       /// an element changed by a caller changes how it splits.
       /// </summary>
       public static char[] SentenceSeparatorChars = new char[] { '.', ';', '?', '!', '|', ':' };
       public static char[] HyphenSymbols = new char[] { '-', '֊', '־', '᐀', '᠆', '‐', '‑', '‒', '–', '—', '―', '﹘', '﹣', '－' };
        public static char[] SpaceChars = new char[] { ' ', '\u00A0', '\u1680', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006', '\u2007', '\u2008', '\u2009', '\u200A', '\u202F', '\u205F', '\u3000' };


        /// <summary>
        /// Synchronous copy of the async splitter with the split test passed as a function: parts
        /// skip leading whitespace and drop control characters but keep trailing whitespace. Each
        /// part ends at the index of its split character, except the last one, which ends at its
        /// start plus its kept length.
        /// </summary>
        public static void IterateSplitPartsRemovingWithCleanUp_BenchFunc(string text, Action<string, int, int> itemFound, Func<char, bool> isSplitChar)
        {
            StringBuilder block = new StringBuilder(10);
            int idxStart = 0;

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (isSplitChar(c))
                {
                    var trimmed = block.ToString();

                    if (!string.IsNullOrWhiteSpace(trimmed))
                    {
                        itemFound(trimmed, idxStart, i);
                    }

                    block.Clear();
                }
                else if (block.Length == 0 && Char.IsWhiteSpace(c))
                {

                }
                else if (Char.IsControl(c)) //we simply dump control chair
                {

                }
                else
                {
                    if (block.Length == 0)
                    {
                        idxStart = i;
                    }

                    block.Append(c);
                }
            }

            if (block.Length > 0)
            {
                itemFound(block.ToString(), idxStart, idxStart + block.Length);
            }
        }

        /// <summary>
        /// Same rules as the Func version, but tests membership with splitChars.Contains, a linear
        /// search per character.
        /// </summary>
        public static void IterateSplitPartsRemovingWithCleanUp_BenchArray(string text, Action<string, int, int> itemFound, char[] splitChars)
        {
            StringBuilder block = new StringBuilder(10);
            int idxStart = 0;

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (splitChars.Contains(c))
                {
                    var trimmed = block.ToString();

                    if (!string.IsNullOrWhiteSpace(trimmed))
                    {
                        itemFound(trimmed, idxStart, i);
                    }

                    block.Clear();
                }
                else if (block.Length == 0 && Char.IsWhiteSpace(c))
                {

                }
                else if(Char.IsControl(c)) //we simply dump control chair
                {

                }
                else
                {
                    if (block.Length == 0)
                    {
                        idxStart = i;
                    }

                    block.Append(c);
                }
            }

            if (block.Length > 0)
            {
                itemFound(block.ToString(), idxStart, idxStart + block.Length);
            }
        }

        /// <summary>
        /// Wraps the array in a membership test and forwards to the Func overload.
        /// </summary>
        public static Task IterateSplitPartsRemovingWithCleanUpAsync(string text, Func<string, int, int, Task> itemFound, char[] splitChars, CancellationToken cancellationToken = default)
        {
            return IterateSplitPartsRemovingWithCleanUpAsync(text, itemFound, (c) =>
            {
                return splitChars.Contains(c);
            }, cancellationToken);
        }

        /// <summary>
        /// Splits text into parts between split characters and awaits itemFound for each part
        /// before scanning on, so callbacks never overlap. Leading whitespace is skipped, control
        /// characters are dropped and trailing whitespace is kept: splitting "one . two" on '.'
        /// reports ("one ", 0, 4) and ("two", 6, 9). The last part ends at its start plus its kept
        /// length.
        /// </summary>
        public static async Task IterateSplitPartsRemovingWithCleanUpAsync(string text, Func<string, int, int, Task> itemFound, Func<char, bool> isSplitChar, CancellationToken cancellationToken = default)
        {
            StringBuilder block = new StringBuilder(10);
            int idxStart = 0;

            for (int i = 0; i < text.Length; ++i)
            {
                // Cancellation is checked before each character and stops the scan without
                // throwing; the part read so far is still reported after the loop.
                if(cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                char c = text[i];

                if (isSplitChar(c))
                {
                    var trimmed = block.ToString();
                    if (!string.IsNullOrWhiteSpace(trimmed))
                    {
                        await itemFound(trimmed, idxStart, i);
                    }

                    block.Clear();
                }
                else if (block.Length == 0 && Char.IsWhiteSpace(c))
                {

                }
                else if (Char.IsControl(c)) //we simply dump control chair
                {

                }
                else
                {
                    if (block.Length == 0)
                    {
                        idxStart = i;
                    }

                    block.Append(c);
                }
            }

            if (block.Length > 0)
            {
                await itemFound(block.ToString(), idxStart, idxStart + block.Length);
            }
        }

        /// <summary>
        /// Lazily yields untrimmed slices from the first character that is neither whitespace nor
        /// control up to the next split character, so trailing whitespace and inner control
        /// characters stay in the slice. Only parts containing such a character are yielded.
        /// </summary>
        public static IEnumerable<(ReadOnlyMemory<char>, int start, int end)> IterateSplitPartsReadOnlyMemory(ReadOnlyMemory<char> text, Func<char, bool> isSplitChar, CancellationToken cancellationToken = default)
        {
            int idxStart = -1;
           
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text.Span[i];

                if (isSplitChar(c))
                {
                    // idxStart of -1 means no part has started since the last split, so runs of
                    // split characters and whitespace-only parts yield nothing.
                    if (idxStart != -1)
                    {
                        yield return (text.Slice(idxStart, i - idxStart), idxStart, i);

                        idxStart = -1;
                    }
                }
                else if (!Char.IsWhiteSpace(c) && !Char.IsControl(c))
                {
                    if (idxStart == -1)
                    {
                        idxStart = i;
                    }
                }
            }

            if (idxStart != -1)
            {
                yield return (text.Slice(idxStart, text.Length - idxStart), idxStart, text.Length);
            }
        }

        /// <summary>
        /// String form of IterateSplitPartsReadOnlyMemory: each part is copied with Substring and
        /// trimmed at the end, while control characters inside a part are kept.
        /// </summary>
        [Obsolete]
        public static IEnumerable<(string, int start, int end)> IterateSplitPartsTrimmingWhiteSpaceSubstring(string text, Func<char, bool> isSplitChar)
        {
            int idxStart = -1;
           
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (isSplitChar(c))
                {
                    if (idxStart != -1)
                    {
                        yield return (text.Substring(idxStart, i - idxStart).TrimEnd(), idxStart, i);

                        idxStart = -1;
                    }
                }
                else if (!Char.IsWhiteSpace(c) && !Char.IsControl(c))
                {
                    if (idxStart == -1)
                    {
                        idxStart = i;
                    }
                }
            }

            if (idxStart != -1)
            {
                yield return (text.Substring(idxStart, text.Length - idxStart).TrimEnd(), idxStart, text.Length);
            }
        }
    }
}

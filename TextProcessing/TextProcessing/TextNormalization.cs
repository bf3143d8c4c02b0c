using System;
using System.Collections.Generic;
using TellaRix.Util;
using System.Linq;
using TellaRix.TextProcessing.Analyzer.Enumerators;
using TextProcessing.Abstractions;

namespace TellaRix.TextProcessing
{
    public static class TextNormalization
    {
        /// <summary>
        /// Equivalente a FixBrokenText2, mas sem regex para remover múltiplos \n "manualmente"
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string FixBrokenText3(string text)
        {
            // '-' counts as a sentence ender here, so a line ending in a hyphen is never merged by
            // this method.
            char[] sentenceEnders = { '.', '!', '?', '-' };
            text = text.Replace("\r\n", "\n");
            // A lone \r is dropped rather than turned into a break, so text split only by \r runs
            // together.
            text = text.Replace("\r", "");
            text = text.Replace("\t", "");

            string[] lines = text.Split('\n');
            List<int> lengths = new List<int>(lines.Length);

            // Only lines of 20 to 200 chars feed the width estimate, so blank or stray long lines
            // don't skew it. The last line is never sampled.
            for (int i = 0; i < lines.Length - 1; i++)
            {
                int ln = lines[i].Length;
                if (ln >= 20 && ln <= 200)
                {
                    lengths.Add(ln);
                }
            }

            double detectedColumnWidth = MathUtils.Mode(lengths.ToArray(), percentToAverage: 10);

            // merge lines
            int skipper = 1; // cicles to ignore the lines nulled with existing line
            // "\0" marks a line already merged into an earlier one. An input line that is exactly
            // "\0" is dropped the same way.
            for (int i = 0; i < lines.Length - 1; i++)
            {
                skipper = 1;
                string line = lines[i];
                string nextLine;

                //try get next not null lne to test
                do
                {
                    nextLine = lines[i + skipper];
                    if (nextLine == "\0")
                    {     //line with open box has been merged
                        skipper++;
                    }

                } while (nextLine == "\0" && i + skipper < lines.Length);


                // Short lines are kept as intended breaks: with a width of 60, lines under 39.6
                // chars never absorb the next.
                if (!string.IsNullOrEmpty(line) && line != "\0" && line.Length >= detectedColumnWidth * 0.66)
                {
                    // The index check matters when only sentinels follow, since skipper then
                    // points past the array and nextLine is "\0".
                    if (!sentenceEnders.Contains(line.TrimEnd().LastOrDefault()) && !string.IsNullOrEmpty(nextLine) && (i + skipper) < lines.Length && char.IsLower(nextLine.TrimStart().FirstOrDefault()))
                    {
                        //case-1: if the actual line not end with a sentence ender char, 
                        //        not is null nor a line with a content merged before 
                        //        and the next line starts with a lowercase, then merge the lines
                        lines[i] = line.TrimEnd() + " " + nextLine.TrimStart();
                        lines[i + skipper] = "\0";  //set empty the next line to remove on join lines
                        // Re-reads the merged line so it can absorb further continuations. Each
                        // merge consumes a line, so the loop ends.
                        i--;
                    }
                }

            }

            // Output breaks are Environment.NewLine ("\r\n" on Windows, "\n" elsewhere), as in
            // FixBrokenText4.
            var result = string.Join(Environment.NewLine, lines.Where(w => w != "\0")).Trim();

            return result;
        }

        #region FixBrokenText4 aka FixBrokenText5



        /// <summary>
        /// FixBrokenText4 — hunspell-safe, regex-free hot paths,
        /// uses TryGetHyphenFirstPart and TextUtils.GetFirstWord.
        /// </summary>
        public static string FixBrokenText4(string text, IHunspellDictionaryService hunspell)
        {
            // Null, empty or all-whitespace input returns an empty string.
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;

            // Normalize line endings / tabs but preserve blank lines
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "");
            text = text.Replace("\t", "");

            // Collapse 3+ consecutive newlines into at most 2 (preserve intended paragraph spacing)
            // Using a regex here is acceptable (single pass cost) because it protects formatting.
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\n{3,}", "\n\n");

            string[] lines = text.Split('\n');
            if (lines.Length == 0) return string.Empty;

            // '-' is left out here, unlike FixBrokenText3, so hyphenated line ends reach the
            // hyphen merge below.
            char[] sentenceEnders = new[] { '.', '!', '?' };

            // 1) Compute a typical column width (mode-like) from the line lengths.
            List<int> lengths = new List<int>(lines.Length);
            for (int i = 0; i < lines.Length - 1; i++)
            {
                // The \n{3,} collapse ran before this trim, so runs of lines holding only spaces
                // survive as several blank lines. ShouldMergeStandard reads the raw last char and
                // relies on this trim.
                lines[i] = lines[i].TrimEnd(); // we trim the end only: blank lines stay, trailing spaces go, leading ones mark an indent

                int ln = lines[i].Length;
                if (ln >= 20 && ln <= 200)
                    lengths.Add(ln);
            }

            // Estimated column width: mode-ish via MathUtils.Mode.
            double estimatedColumnWidth = MathUtils.Mode(lengths.ToArray(), percentToAverage: 10);

            int skipper = 1;

            // 2) Main scan: merge lines that appear to be broken
            for (int i = 0; i < lines.Length - 1; i++)
            {
                skipper = 1;
                string line = lines[i];
                string nextLine;

                // find next non-null candidate (we already merged some into '\0')
                do
                {
                    // If only sentinels follow, the loop stops with nextLine "\0" and i + skipper
                    // equal to lines.Length. The bounds check below skips that case.
                    nextLine = lines[i + skipper];
                    if (nextLine == "\0")
                        skipper++;
                } while (nextLine == "\0" && i + skipper < lines.Length);

                // Blank lines never merge, and as nextLine they stop a merge, so paragraph breaks
                // are kept.
                if (string.IsNullOrEmpty(line) || line == "\0")
                    continue;

                // If line is suspiciously short for typical column width, it is probably an intended break.
                if (estimatedColumnWidth > 0 && line.Length < estimatedColumnWidth * 0.66)
                    continue;

                // very short lines are never merged
                if (line.Length < 25)
                    continue;

                // If nextLine is null or empty - skip
                if (string.IsNullOrWhiteSpace(nextLine))
                    continue;

                // make sure safety: don't read beyond array
                if (i + skipper >= lines.Length)
                    continue;

                bool mergedThisIteration = false;

                // --- SPECIAL CASE: hyphenated end (very strong indicator) ---
                // If line ends with hyphen char and matches "...left-" we'll try to merge with the
                // first word of nextLine (if it starts with lowercase or if dictionary suggests).
                string hyphenFirst;
                // A hyphen-ended line with no space before the hyphen takes no hyphen path.
                // ShouldMergeStandard also refuses it, so it stays unjoined.
                if (TryGetHyphenFirstPart(line, out hyphenFirst))
                {
                    // Extract first word from nextLine (preserve leftover)
                    string firstWordFromNext = TextUtils.GetFirstWord(nextLine, out int firstWordIdx);
                    if (firstWordIdx >= 0)
                    {
                        // If hunspell knows combined word → merge without hyphen
                        if (hunspell != null)
                        {
                            // E.g. "the infor-" with next line "mation is" gives "information".
                            // Text before the first word of nextLine is dropped.
                            string candidate = hyphenFirst + firstWordFromNext;
                            if (hunspell.CheckExists(candidate))
                            {
                                // Merge: remove trailing hyphen char from current line and append the word
                                lines[i] = line.Substring(0, line.Length - 1) + nextLine.Substring(firstWordIdx);
                                mergedThisIteration = true;
                            }
                            else
                            {
                                // Also check common hyphenated composite, e.g., "surf-boat" or "high-level"
                                string hyphenOption = hyphenFirst + "-" + firstWordFromNext;
                                // Keeps the hyphen, with no space, when only the hyphenated form
                                // is known.
                                if (hunspell.CheckExists(hyphenOption))
                                {
                                    // keep hyphen and join
                                    lines[i] = line + nextLine.Substring(firstWordIdx);
                                    mergedThisIteration = true;
                                }
                            }
                        }

                        // If hunspell unavailable or not decisive, fallback to lowercase heuristic:
                        if (!mergedThisIteration)
                        {
                            // remove trailing hyphen, append the first word directly (no space)
                            // safe string building - no regex
                            if (StartsWithLowercaseLetter(firstWordFromNext))
                            {
                                // This also runs when the dictionary rejected both forms, so a
                                // lowercase continuation always loses its hyphen.
                                lines[i] = line.Substring(0, line.Length - 1) + nextLine.Substring(firstWordIdx);
                                mergedThisIteration = true;
                            }
                        }
                    }
                }

                // --- STANDARD case: no special 'hyphen' merge happened ---
                if (!mergedThisIteration)
                {
                    bool logicalJoin = ShouldMergeStandard(line, nextLine, estimatedColumnWidth, sentenceEnders);
                    if (logicalJoin)
                    {
                        lines[i] = line + " " + nextLine.TrimStart();
                        mergedThisIteration = true;
                    }
                }

                if (mergedThisIteration)
                {
                    // mark the merged-away line as sentinel and prevent re-evaluating the same outer index
                    lines[i + skipper] = "\0";
                    // Re-reads the merged line so it can absorb more lines. Each merge turns one
                    // line into a sentinel, so the scan ends.
                    i--; // re-evaluate current index after merge
                }
            }

            // Join lines, removing sentinel empties
            var result = string.Join(Environment.NewLine, lines.Where(l => l != "\0")).Trim();

            return result;
        }

        /// <summary>
        /// Standard merge logic (extracted and documented to make behavior clearer).
        /// Returns true when two lines should be treated as logically continuous.
        /// </summary>
        private static bool ShouldMergeStandard(string currentLine, string nextLine, double detectedColumnWidth, char[] sentenceEnders)
        {
            // nextLine must be non-empty and not be starting a list or code-block
            var nextTrim = nextLine.Trim();
            // All rejections run before the two accepting checks. A line ending in . ! or ? passes
            // the first guard only when its last space-separated token is a listed abbreviation.
            if (nextTrim.Length == 0) return false;

            // Core guardrails: abort if structure looks intentional
            if (sentenceEnders.Contains(currentLine.LastOrDefault()) && !EndsWithNonTerminalAbbr(currentLine)) return false;
            // This is stricter than the caller's 0.66: with a width of 60, lines of 40 to 44 chars
            // reach here but are refused.
            if (detectedColumnWidth > 0 && currentLine.Length < detectedColumnWidth * 0.75) return false; // short line => probably intended break
            // Hyphen-ended lines that the hyphen path did not join are never joined here.
            if (currentLine.Length > 0 && TextUtils.HyphenSymbols.Contains(currentLine[currentLine.Length - 1])) return false; // hyphen case handled elsewhere

            // do not merge when nextLine looks like indented code or a visual indent
            if (StartsWithIndent(nextLine)) return false;

            // do not merge when either line looks like a heading (ALL CAPS or mostly uppercase)
            if (LooksLikeHeading(currentLine) || LooksLikeHeading(nextTrim)) return false;

            // do not merge when nextLine is a list marker (bullet or numeric)
            if (IsListMarker(nextTrim)) return false;

            // short token (<=3) should not be merged by default
            if (nextTrim.Length <= 3) return false;

            // If nextLine starts with a lowercase letter -> merge (this is a strong continuation signal)
            if (StartsWithLowercaseLetter(nextTrim)) return true;

            // If currentLine ends with a connector word (o, de, ao, no, etc) -> merge
            if (EndsWithConnectorWord(currentLine)) return true;

            // Otherwise, conservative => don't merge
            return false;
        }

        // --- Helpers for conservative approach -----------------------------------

        // cheaply check leading spaces
        private static bool StartsWithIndent(string line)
        {
            if (string.IsNullOrEmpty(line)) return false;
            // nextLine arrives untrimmed, so its own leading whitespace counts. Tabs were already
            // stripped by FixBrokenText4.
            int leading = 0;
            foreach (var c in line)
            {
                if (char.IsWhiteSpace(c)) leading++;
                else break;
            }
            // If there are >= 3 leading whitespaces, it's likely an indented block (code / nested content)
            return leading >= 3;
        }

        // checks for list markers like '-', '*', '•', or numeric '1.' '2.' '3)'
        private static bool IsListMarker(string trimmedLine)
        {
            if (string.IsNullOrEmpty(trimmedLine)) return false;

            char c0 = trimmedLine[0];
            // A next line opening with a dash, e.g. dialogue, is treated as a list item and never
            // merged.
            if (c0 == '-' || c0 == '•' || c0 == '*' || c0 == '·') return true;

            // numeric markers: "1." "2." "3)"
            if (char.IsDigit(c0))
            {
                // Any digit run followed by '.' or ')' counts, so a line opening with "12.5" is
                // also a list marker.
                int i = 1;
                while (i < trimmedLine.Length && char.IsDigit(trimmedLine[i])) i++;
                if (i < trimmedLine.Length && (trimmedLine[i] == '.' || trimmedLine[i] == ')'))
                    return true;
            }

            // enclosed markers: "(1) " "(a) "
            if (c0 == '(' && trimmedLine.Length > 2)
            {
                // Any letter or digit run counts, e.g. "(note) " as well as "(a) ". The space
                // after ')' is required.
                int i = 1;
                while (i < trimmedLine.Length && char.IsLetterOrDigit(trimmedLine[i])) i++;
                if (i < trimmedLine.Length && trimmedLine[i] == ')' && i + 1 < trimmedLine.Length && trimmedLine[i + 1] == ' ')
                    return true;
            }

            return false;
        }

        // heading detection: short lines that are all caps or mostly uppercase
        private static bool LooksLikeHeading(string trimmedLine)
        {
            if (string.IsNullOrEmpty(trimmedLine) || trimmedLine.Length > 120) return false;

            // check if most letters are uppercase
            int letters = 0, upper = 0;
            foreach (var ch in trimmedLine)
            {
                if (char.IsLetter(ch))
                {
                    letters++;
                    if (char.IsUpper(ch)) upper++;
                }
            }

            if (letters < 3) return false; // tiny tokens aren't long headings
            if (letters == upper && trimmedLine.Length <= 90) return true;
            // With 10 letters, 8 uppercase (Ceiling of 8.0) make a heading. Only lines of at most
            // 90 chars qualify, and non-letters are ignored.
            if (upper >= (int)Math.Ceiling(letters * 0.8) && trimmedLine.Length <= 90) return true;

            return false;
        }

        // connectors that normally join the next fragment (portuguese + spanish + english small set)
        static readonly HashSet<string> Connectors = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            // Portuguese
            "a","o","os","as","um","uma","uns","umas",
            "de","do","da","dos","das","em","no","na","nos","nas",
            "para","pra","pras","pro","pros","por","pelo","pela","pelos","pelas",
            "com","sem","sob","sobre","entre","após","antes","até","desde","ao","aos","à","às",
            "dum","duma","duns","dumas","num","numa","nuns","numas",
            "e","ou","mas","porém","contudo","todavia","entretanto","nem","como","que","se","porque","pois",

            // Spanish
            "el","la","los","las","un","una","unos","unas",
            "de","del","al","en","con","sin","sobre","entre","hasta","desde","por","para",
            "y","o","u","pero","sino","como","que","si","porque",

            // English
            "the","a","an","of","in","to","for","on","with","as","by","at","from",
            "into","onto","over","under","between","among","about","after","before",
            "until","till","since","and","or","but","nor","so","yet","for","&"
        };

        // abbreviations that are NOT terminal (common across languages)
        static readonly HashSet<string> NonTerminalAbbr = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            // Portuguese
            "sr.", "sra.", "srta.", "dr.", "dra.", "prof.", "profa.",
            "eng.", "arq.", "etc.", "p.ex.", "ex.", "v.", "vs.",
            "fig.", "tab.", "art.", "cap.", "vol.", "nº.", "no.", "n.",

            // Spanish
            "sr.", "sra.", "srta.", "dr.", "dra.", "prof.", "profa.",
            "etc.", "p.ej.", "fig.", "tabla.", "art.", "cap.", "vol.", "n.º", "nº.",

            // English
            "mr.", "mrs.", "ms.", "dr.", "prof.", "etc.", "e.g.", "i.e.", "fig.", "tab.", "art.", "vol.", "no."
        };

        // the last token with its period, e.g. "Dr."
        private static bool EndsWithNonTerminalAbbr(string line) => NonTerminalAbbr.Contains(line.Substring(line.LastIndexOf(' ') + 1));

        private static bool TryGetLastWord(string line, out string lastWord)
        {
            lastWord = null;
            if (string.IsNullOrWhiteSpace(line))
                return false;

            // extract last alphabetic token
            int i = line.Length - 1;
            while (i >= 0 && !char.IsLetter(line[i])) i--;
            // A line with no letters has no last word, so it never ends in a connector.
            if (i < 0) return false;

            int end = i;
            while (i >= 0 && char.IsLetter(line[i])) i--;

            // Trailing punctuation is skipped, e.g. "and," or "of)" yield "and" and "of".
            lastWord = line.Substring(i + 1, end - i).ToLowerInvariant();
            return lastWord.Length > 0;
        }

        /// <summary>
        /// A line ending in a listed abbreviation counts as a connector, so it joins a next line
        /// that starts uppercase. The abbreviation token is whatever follows the last ' ', or the
        /// whole line if there is none, so "(Dr." does not match.
        /// </summary>
        private static bool EndsWithConnectorWord(string line)
        {
            string lastWord;
            if (!TryGetLastWord(line, out lastWord))
                return false;

            // check connector set
            if (Connectors.Contains(lastWord))
                return true;

            // check non-terminal abbrevs
            if (EndsWithNonTerminalAbbr(line))
                return true;

            return false;
        }

        /// <summary>
        /// FixBrokenText5 — orchestrator: builds a paragraph-aware buffer (via FixBrokenText5Processor), then runs FixBrokenText4.
        ///
        /// What this does:
        ///  - Scans plain text and creates a `FixBrokenText5Line` per input line.
        ///  - Feeds the orchestrated buffer to FixBrokenText4 for final polishing.
        ///
        /// Plain text API: create FixBrokenText5Line items from raw text and run orchestrator.
        /// </summary>
        public static string FixBrokenText5(string text, IHunspellDictionaryService hunspell)
        {
            // A dictionary is required here, although FixBrokenText4 accepts null.
            if (hunspell == null) throw new ArgumentNullException(nameof(hunspell));
            // Whitespace-only text goes through, and FixBrokenText4 then returns an empty string
            // for it.
            if (text == null) return string.Empty;

            // The processor's output still passes through FixBrokenText4, so its merge rules apply
            // on top.
            var joinedText = FixBrokenText5Processor.BuildText(
                FixBrokenText5Processor.FromPlainText(text), hunspell);

            // delegate to FixBrokenText4 with the joined lines
            var final = FixBrokenText4(joinedText, hunspell);

            return final.Trim();
        }

        /// <summary>
        /// Overload: run orchestration on already-structured lines (preferred when you have paragraph info).
        /// </summary>
        public static string FixBrokenText5(IReadOnlyList<FixBrokenText5Line> lines, IHunspellDictionaryService hunspell)
        {
            if (hunspell == null) throw new ArgumentNullException(nameof(hunspell));
            if (lines == null || lines.Count == 0) return string.Empty;

            var joinedText = FixBrokenText5Processor.BuildText(lines, hunspell);

            var final = FixBrokenText4(joinedText, hunspell);
            return final.Trim();
        }

        // --- Small helper predicates ---
        static bool StartsWithLowercaseLetter(string text)
        {
            // Skip leading punctuation/quotes in a simple-minded way
            foreach (char ch in text)
            {
                // The first letter decides, after skipping whitespace, quotes and brackets. E.g.
                // "“(word" is true, while "-word" and "3 items" are false.
                if (char.IsLetter(ch)) return char.IsLower(ch);
                // skip leading quotes/brackets
                if (ch == '"' || ch == '\'' || ch == '(' || ch == ')' || ch == '“' || ch == '”' || ch == '«' || ch == '‘' || ch == '’') continue;
                if (char.IsWhiteSpace(ch)) continue;
                break;
            }
            return false;
        }

        public static bool TryGetHyphenFirstPart(string line, out string hyphenFirstPart)
        {
            // first check HyphenSymbols
            if (line.Length > 0 && TextUtils.HyphenSymbols.Contains(line[line.Length - 1]))
            {
                // A hyphen-ended line with no space yields no first part, so its hyphen merge is
                // skipped.
                int spaceIdx = line.LastIndexOfAny(TextUtils.SpaceChars);
                if (spaceIdx >= 0)
                {
                    // Takes the text between the last space and the final hyphen: "the infor-"
                    // gives "infor". A hyphen right after a space gives "".
                    hyphenFirstPart = line.Substring(spaceIdx + 1, line.Length - 2 - spaceIdx);
                    return true;
                }
            }

            hyphenFirstPart = null;
            return false;
        }
        #endregion FixBrokenText4 aka FixBrokenText5

    }// end of class TextNormalization
}

/*
 * Finds runs of consecutive equal words shared by a main text and a compared text, and reports
 * each run that is long enough as a Correlation with character spans in both texts. The public
 * overloads turn strings into WordsAndPositionsArray instances and pass them to the internal
 * overload. That overload walks the compared words in order and looks each one up in the main
 * side's wordPos map to find where runs can start.
 */
using TellaRix.TextProcessing.Model;
using System.Collections.Generic;

namespace TellaRix.TextProcessing
{
    public static class CorrelationExtractor
    {
        public static List<Correlation> BuildCorrelationList(WordsAndPositionsArray wordsAndPositionsCache, string textToCompare, int wordsEqualToIncludeAsSuspect)
        {
            if (wordsAndPositionsCache == null)
                return new List<Correlation>(); //текст пуст

            var wordsAndPositions = WordsAndPositionsArray.FromText(textToCompare, createIndexes: false); //максимально упрощаем текст, но не сортируем слова
            return BuildCorrelationList(wordsAndPositionsCache, wordsAndPositions, wordsEqualToIncludeAsSuspect);
        }
        public static List<Correlation> BuildCorrelationList(string textMain, string textToCompare, int NMinWordsSeq)
        {
            var wordsAndPositionsWithIndexesMain = WordsAndPositionsArray.FromText(textMain); //максимально упрощаем текст, но не сортируем слова
            var wordsAndPositionsWithoutIndexesFound = WordsAndPositionsArray.FromText(textToCompare, createIndexes: false); //максимально упрощаем текст, но не сортируем слова
            return BuildCorrelationList(wordsAndPositionsWithIndexesMain, wordsAndPositionsWithoutIndexesFound, NMinWordsSeq);
        }
        internal static List<Correlation> BuildCorrelationList(WordsAndPositionsArray wordsAndPositionsWithIndexesMain,
            WordsAndPositionsArray wordsAndPositionsWithoutIndexesFound, int NMinWordsSeq)
        {
            List<Correlation> correlations = new List<Correlation>(8);
            for (int i = 0; i < wordsAndPositionsWithoutIndexesFound.wordTuples.Length; i++)
            {
                WordTuple wordDown = wordsAndPositionsWithoutIndexesFound.wordTuples[i];
                // The scan stops at the first null entry, and later entries are never examined.
                if (wordDown == null) break;
                int iStart = i;
                // positions.Item1 is the number of used entries in positions.Item2, and each entry
                // is an index into the main wordTuples.
                if (wordsAndPositionsWithIndexesMain.wordPos.TryGetValue(wordDown.TextHash, out var positions))
                {
                    for (int j = 0; j < positions.Item1; j++)
                    {
                        var pos = positions.Item2[j];
                        var ip = pos; var ih = iStart;
                        // The start word is matched by TextHash and counts as 2, and each further
                        // word equal by Equals adds one. So a run of k words ends with len k+1,
                        // and with NMinWordsSeq 4 three equal words in a row are needed.
                        int len = 2;
                        WordTuple wordDownS = wordDown; WordTuple wordUpS = wordsAndPositionsWithIndexesMain.wordTuples[pos];
                        while (true)
                        {
                            ih++; ip++;
                            if (ih >= wordsAndPositionsWithoutIndexesFound.wordTuples.Length || ip < 0
                                                                                           || ip >= wordsAndPositionsWithIndexesMain.wordTuples.Length) break;
                            WordTuple wordDn = wordsAndPositionsWithoutIndexesFound.wordTuples[ih];
                            if (wordDn == null || !wordDn.Equals(wordsAndPositionsWithIndexesMain.wordTuples[ip])) break;
                            wordDownS = wordDn; wordUpS = wordsAndPositionsWithIndexesMain.wordTuples[ip];
                            // Moving i to the last matched word makes the outer loop resume after
                            // the longest run found from this start, so words already covered are
                            // not restarted. iStart stays fixed for the remaining positions.
                            len++; if (ih > i) i = ih;
                        }
                        if (len >= NMinWordsSeq)
                        {
                            // Each span runs from the first matched word's Idx to the last one's
                            // IdxEnd in its text. A start word found at several main positions can
                            // yield several correlations.
                            var correlation = new Correlation()
                            {
                                id = correlations.Count + 1,
                                DocTextPosStart = wordsAndPositionsWithIndexesMain.wordTuples[pos].Idx,
                                DocTextPosEnd = wordUpS.IdxEnd,
                                FoundTextPosStart = wordDown.Idx,
                                FoundTextPosEnd = wordDownS.IdxEnd,
                                Level = Correlation.CorrelationLevel.Hard_DirectComparison
                            };
                            correlations.Add(correlation);
                        }
                    }
                }
            }
            return correlations;
        }
    }
}

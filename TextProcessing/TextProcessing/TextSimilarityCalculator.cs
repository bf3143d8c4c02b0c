/*
 * Scores how much two texts share by turning each into a set of word-pair keys and comparing the
 * sets. The "Old" methods build a dictionary that maps each XOR of two adjacent word hashes to its
 * count, then score every key from 0 to 100 by how close its two counts are. The other methods
 * collect tuple hashes from TextUtils.IterateWordTuples or IterateWordTuplesEx and score 100 or 0
 * per tuple of the first text, depending on whether the second text has it. All scores pass
 * through a MovingAverage, and nearly every public method runs inside one shared lock, so those
 * calls run one at a time.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TellaRix.TextProcessing.Model;
using TellaRix.Util;

namespace TellaRix.TextProcessing
{
    public static class TextSimilarityCalculator
    {
        /// <summary>
        /// Shared by all lock blocks in this class, so two comparisons never build their sets or
        /// dictionaries at the same time.
        /// </summary>
        static readonly object SyncToPreventMemoryPeak = new object();




        /// <summary>
        /// Each unit of count difference costs 11 points, clamped at 0: counts 3 and 1 give 100 -
        /// 22 = 78, a difference of 9 gives 1, and 10 or more gives 0.
        /// </summary>
        private static double CalcWordsFrequencyDifferenceScore(int frequency1, int frequency2)
        {
            double ratio = 100 - Math.Abs(frequency1 - frequency2) * 11;
            if (ratio < 0)
            {
                ratio = 0;
            }

            return ratio;
        }

        /// <summary>
        /// Symmetric score: keys found in only one of the texts pull the result down, whichever
        /// text they come from.
        /// </summary>
        public static double CalculaPercentualSemelhancaEntreStringsOld(string paragrafo1, string paragrafo2)
        {
            lock (SyncToPreventMemoryPeak)
            {
                var listaPalavras1 = TextSimilarityCalculator.BuildWordPairFrequencyOld(paragrafo1);
                var listaPalavras2 = TextSimilarityCalculator.BuildWordPairFrequencyOld(paragrafo2);

                return TextSimilarityCalculator.ComparaListaPalavras(listaPalavras1, listaPalavras2);
            }
        }

        /// <summary>
        /// Takes a dictionary already built by BuildWordPairFrequencyOld, so a text compared
        /// against many others is split only once.
        /// </summary>
        public static double CalculaPercentualSemelhancaEntreStringsOld(Dictionary<int, int> listapalavras1, string paragrafo2)
        {
            if (listapalavras1 == null)
                return 0;

            lock (SyncToPreventMemoryPeak)
            {
                var listaPalavras2 = TextSimilarityCalculator.BuildWordPairFrequencyOld(paragrafo2);
                return TextSimilarityCalculator.ComparaListaPalavras(listapalavras1, listaPalavras2);
            }
        }

        /// <summary>
        /// Calculate the percentage of the first text tha exists inside the second text.
        /// This uses the text as indexes and the occurence counting are not used in this calculation.
        /// </summary>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        /// <returns></returns>
        public static double CalcPercentageFirstTextThatContainsInTheSecondText(string text1, string text2)
        {
            // String.Contains returns true for an empty text1, so an empty first text always
            // scores 100 here.
            if (text2.Contains(text1))
                return 100;

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<string>();
                var average = new MovingAverage();
                TextUtils.IterateWordTuples(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple);
                });

                // Feeds 100 into the average for each tuple of text1 that appears in text2 and 0
                // otherwise; repeated tuples in text1 are each counted, while text2 only matters
                // as a set.
                TextUtils.IterateWordTuples(text1, (tuple, _, _) =>
                {
                    if (uniqueTuples.Contains(tuple))
                    {
                        average.Add(100);
                    }
                    else
                    {
                        average.Add(0);
                    }
                });

                return average.GetAverage();
            }
        }

        /// <summary>
        /// Works like the string version, but the set holds tuple hash codes, so two different
        /// tuples with equal hash codes count as a match.
        /// </summary>
        public static double CalcPercentageFirstTextThatContainsInTheSecondTextHash(string text1, string text2)
        {
            if (text2.Contains(text1))
                return 100;

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<int>();
                var average = new MovingAverage();

                TextUtils.IterateWordTuples(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple.GetHashCode());
                });

                TextUtils.IterateWordTuples(text1, (tuple, _, _) =>
                {
                    if (uniqueTuples.Contains(tuple.GetHashCode()))
                    {
                        average.Add(100);
                    }
                    else
                    {
                        average.Add(0);
                    }
                });

                return average.GetAverage();
            }
        }

        /// <summary>
        /// No substring shortcut here. Matching relies on mainText's TextHash values or wordPos
        /// keys being string hash codes of the same tuples that IterateWordTuples yields.
        /// </summary>
        public static double CalcPercentageFirstTextThatContainsInTheSecondText(WordsAndPositionsArray mainText, string text2)
        {
            var average = new MovingAverage();

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<int>();
                TextUtils.IterateWordTuples(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple.GetHashCode());
                });

                if (mainText.wordPos == null)
                {
                    foreach (WordTuple wordTuple in mainText.wordTuples)
                    {
                        // The first null entry ends the scan, so every wordTuples item after it is
                        // ignored.
                        if (wordTuple == null)
                            break;

                        if (uniqueTuples.Contains(wordTuple.TextHash))
                        {
                            average.Add(100);
                        }
                        else
                        {
                            average.Add(0);
                        }
                    }
                }
                else
                {
                    // When wordPos is set, each key counts once, so repeated tuples in mainText
                    // add a single score.
                    foreach (var w in mainText.wordPos)
                    {
                        if (uniqueTuples.Contains(w.Key))
                        {
                            average.Add(100);
                        }
                        else
                        {
                            average.Add(0);
                        }
                    }
                }
            }

            // Rounded to two decimals, unlike the string-based overloads.
            return Math.Round(average.GetAverage(), 2);
        }

        public static double CalcPercentageFirstTextThatContainsInTheSecondTextUsing3Words(WordsAndPositionsArray mainText, string text2)
        {
            var average = new MovingAverage();

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<int>();
                // Builds the set with IterateWordTuplesEx, so mainText's hashes match only if they
                // were built from the same form of tuple.
                TextUtils.IterateWordTuplesEx(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple.GetHashCode());
                });

                if (mainText.wordPos == null)
                {
                    foreach (WordTuple wordTuple in mainText.wordTuples)
                    {
                        if (wordTuple == null)
                            break;

                        if (uniqueTuples.Contains(wordTuple.TextHash))
                        {
                            average.Add(100);
                        }
                        else
                        {
                            average.Add(0);
                        }
                    }
                }
                else
                {
                    foreach (var w in mainText.wordPos)
                    {
                        if (uniqueTuples.Contains(w.Key))
                        {
                            average.Add(100);
                        }
                        else
                        {
                            average.Add(0);
                        }
                    }

                }
            }

            return Math.Round(average.GetAverage(), 2);
        }

        /// <summary>
        /// One-directional: only keys of paragrafo1 are scored, so extra content in paragrafo2 does
        /// not lower the result.
        /// </summary>
        public static double CalculaPercentualSemelhancaStringContemEmOutraOld(string paragrafo1, string paragrafo2)
        {
            lock (SyncToPreventMemoryPeak)
            {
                //dizem que o String.Contains é rápido, usa ele para não ter q processar as janelas
                if (paragrafo2.Contains(paragrafo1))
                    return 100;

                var listaPalavras1 = TextSimilarityCalculator.BuildWordPairFrequencyOld(paragrafo1);
                var listaPalavras2 = TextSimilarityCalculator.BuildWordPairFrequencyOld(paragrafo2);

                return TextSimilarityCalculator.ComparaListaPalavrasContemEmOutraOld(listaPalavras1, listaPalavras2);
            }
        }

        /// <summary>
        /// Returns an empty dictionary for null input.
        /// </summary>
        public static Dictionary<int, int> BuildWordPairFrequencyOld(string frase)
        {
            var dic = new Dictionary<int, int>();
            if (frase == null)
                return dic;

            var sb = new StringBuilder();
            // The hash of the empty string marks "no word", both before the first word and for the
            // empty token between two delimiters in a row.
            int palavraAnterior = "".GetHashCode();
            int palavraAtual = palavraAnterior;
            for (int i = 0; i < frase.Length; ++i)
            {
                char c = frase[i];
                switch (c)
                {
                    case '\n':
                    case '\r':
                    case ' ':
                    case '!':
                    case '?':
                    case '.':
                    case ',':
                    case ':':
                    case ';':
                    case '_':
                    case '\"':
                    case '\u00a0': //HTML espace character 160
                        // Letters are added to sb lower-cased, so "Casa" and "casa" give the same
                        // key.
                        palavraAtual = sb.ToString().GetHashCode();
                        // Skips only when both the previous and the current token are empty. In
                        // "a, b" the comma gives the pair (a, empty), the space gives (empty...
                        // wait, it gives nothing because the previous token is a) then (a,
                        // empty)... so with punctuation followed by a space, the words on either
                        // side are each paired with the empty token and never with each other.
                        if (palavraAnterior != "".GetHashCode() || palavraAtual != "".GetHashCode())
                        {
                            // XOR ignores order, so "casa azul" and "azul casa" give the same key,
                            // and a word repeated twice in a row gives 0, which
                            // TentaAdicionarPalavra drops.
                            var xor = palavraAnterior ^ palavraAtual;
                            TentaAdicionarPalavra(dic, xor);
                        }
                        palavraAnterior = palavraAtual;
                        sb.Clear();
                        break;

                    default: sb.Append(Char.ToLowerInvariant(c)); break;
                }
            }

            // The text may end without a delimiter, so the last word is paired with the previous
            // one here.
            if (!String.IsNullOrEmpty(sb.ToString()))
            {
                var xor = palavraAnterior ^ sb.ToString().GetHashCode();
                TentaAdicionarPalavra(dic, xor);
            }

            return dic;
        }

        private static void TentaAdicionarPalavra(Dictionary<int, int> dic, int wordHash)
        {
            // A key of 0 comes from XOR-ing two equal hashes, so these pairs are never counted.
            if (wordHash != 0)
            {
                if (dic.ContainsKey(wordHash))
                {
                    //Se ja existe, acrescenta 1
                    dic[wordHash] = dic[wordHash] + 1;
                }
                else
                {
                    //se ainda nao existe, cria palavra com frequencia 1
                    dic.Add(wordHash, 1);
                }
            }
        }

        private static double ComparaListaPalavrasContemEmOutraOld(Dictionary<int, int> listaPalavras, Dictionary<int, int> listaPesquisar)
        {
            var average = new MovingAverage();
            foreach (int key in listaPalavras.Keys)
            {
                double percent = 0;
                if (listaPesquisar.ContainsKey(key))
                {
                    // Same scoring as CalcWordsFrequencyDifferenceScore, written inline; keys
                    // missing from listaPesquisar add 0.
                    percent = 100 - Math.Abs(listaPalavras[key] - listaPesquisar[key]) * 11;
                    if (percent < 0)
                        percent = 0;
                }
                average.Add(percent);
            }
            return average.GetAverage();
        }

        private static double ComparaListaPalavras(Dictionary<int, int> dic1, Dictionary<int, int> dic2)
        {
            var average = new MovingAverage();
            foreach (int key in dic1.Keys)
            {
                double percent = 0;
                if (dic2.ContainsKey(key))
                {
                    percent = CalcWordsFrequencyDifferenceScore(dic1[key], dic2[key]);
                }
                average.Add(percent);
            }

            //Itera em todas as chaves do segundo texto, para poder pegar as palavras que existem no segundo texto mas nao existem no primeiro.
            foreach (int key in dic2.Keys)
            {
                double percent = 0;
                if (dic1.ContainsKey(key))
                {
                    percent = CalcWordsFrequencyDifferenceScore(dic1[key], dic2[key]);
                }
                average.Add(percent);
            }


            // Shared keys are scored in both loops, so they count twice. For dic1 {A:1, B:2} and
            // dic2 {A:1, C:1}, the average receives 100 and 0 from the first loop, then 100 and 0
            // from the second.
            return average.GetAverage();
        }




    }
}

using System;
using System.Collections.Generic;

namespace TellaRix.TextProcessing.Model
{
    /// <summary>
    /// The word tuples of a text in their order (the array may end in nulls) and, with indexes,
    /// for each tuple hash how many positions hold it and which.
    /// </summary>
    public class WordsAndPositionsArray
    {
        public WordTuple[] wordTuples;
        public Dictionary<int, Tuple<int, int[]>> wordPos;

        public static WordsAndPositionsArray FromText(string text, bool createIndexes = true)
        {
            var tuples = new List<WordTuple>();
            // Null text is read as empty and yields no tuples and, with indexes, an empty wordPos.
            TextUtils.IterateWordTuples(text ?? "", (tuple, idx, idxEnd) =>
            {
                tuples.Add(new WordTuple { TextHash = tuple.GetHashCode(), Idx = idx, IdxEnd = idxEnd });
            });

            var result = new WordsAndPositionsArray { wordTuples = tuples.ToArray() };
            // Without indexes wordPos stays null, so callers must not look up positions.
            if (createIndexes)
            {
                var positions = new Dictionary<int, List<int>>();
                for (int i = 0; i < result.wordTuples.Length; i++)
                {
                    int hash = result.wordTuples[i].TextHash;
                    if (!positions.TryGetValue(hash, out var list))
                    {
                        positions[hash] = list = new List<int>(1);
                    }
                    // Positions are added in ascending i, so each array is in text order.
                    list.Add(i);
                }

                result.wordPos = new Dictionary<int, Tuple<int, int[]>>(positions.Count);
                foreach (var p in positions)
                {
                    // Item1 always equals the array length, e.g. a hash found at 2, 9 and 14 gives
                    // (3, [2, 9, 14]).
                    result.wordPos[p.Key] = Tuple.Create(p.Value.Count, p.Value.ToArray());
                }
            }
            return result;
        }
    }
}

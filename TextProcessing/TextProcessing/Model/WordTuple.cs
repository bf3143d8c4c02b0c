namespace TellaRix.TextProcessing.Model
{
    /// <summary>
    /// Two consecutive words as TextUtils.IterateWordTuples yields them: the hash of their text and where they stand.
    /// </summary>
    public class WordTuple
    {
        public int TextHash { get; set; }
        public int Idx { get; set; }
        public int IdxEnd { get; set; }

        /// <summary>
        /// Only TextHash is compared, so tuples at different positions, or whose hashes collide,
        /// are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is WordTuple other && other.TextHash == TextHash;
        }

        public override int GetHashCode()
        {
            return TextHash;
        }
    }
}

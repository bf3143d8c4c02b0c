namespace Pelteria.Util
{
    /// <summary>Watches the iterations of a loop; a limit of 0 sets none.</summary>
    internal class LoopWatcher
    {
        private readonly int maxIterations;

        /// <summary>
        /// The value is stored as given, and nothing here checks its range.
        /// </summary>
        public LoopWatcher(int maxIterations)
        {
            this.maxIterations = maxIterations;
        }
    }
}

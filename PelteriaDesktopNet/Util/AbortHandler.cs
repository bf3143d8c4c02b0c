namespace Pelteria.Util
{
    /// <summary>Tells the loops of a running job that they must stop.</summary>
    public class AbortHandler
    {
        /// <summary>
        /// Volatile so a loop on another thread sees the flag without a lock.
        /// </summary>
        private volatile bool isAborting;

        public bool IsAborting => isAborting;

        public void Abort(string? reason)
        {
            isAborting = true;
        }
    }
}

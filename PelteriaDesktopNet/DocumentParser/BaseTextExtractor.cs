namespace Pelteria.DocumentParser
{
    /// <summary>Reads the text of one kind of document.</summary>
    public abstract class BaseTextExtractor
    {
        /// <summary>
        /// The implementations shown throw OperationCanceledException once the token is cancelled.
        /// </summary>
        public abstract string ExtractTextFromFile(string path, CancellationToken cancellationToken);
    }
}

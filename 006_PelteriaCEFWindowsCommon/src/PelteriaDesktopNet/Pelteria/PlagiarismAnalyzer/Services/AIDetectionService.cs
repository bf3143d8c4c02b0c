namespace Pelteria.PlagiarismAnalyzer.Services
{
    /// <summary>Asks the AI-detection service whether a text was written by an AI.</summary>
    public class AIDetectionService
    {
        public enum AIDetectionStatusEnum
        {
            NotRequested,
            RespondsSuccessfully,
            Failed
        }
    }
}

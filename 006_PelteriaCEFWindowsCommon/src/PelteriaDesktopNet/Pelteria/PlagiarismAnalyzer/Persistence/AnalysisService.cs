namespace Pelteria.PlagiarismAnalyzer.Persistence
{
    /// <summary>Stores the finished analyses.</summary>
    public class AnalysisService
    {
        public List<AnalysisTask> List()
        {
            throw new NotImplementedException("issue 8");
        }
    }
}

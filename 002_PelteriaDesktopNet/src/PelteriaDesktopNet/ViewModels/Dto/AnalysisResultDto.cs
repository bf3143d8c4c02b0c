namespace Pelteria.Dto
{
    /// <summary>An analysis' result as the page shows it.</summary>
    public class AnalysisResultDto
    {
        public string AnalysisUuid { get; set; }
        public double? SuspicionsPercent { get; set; }
    }
}

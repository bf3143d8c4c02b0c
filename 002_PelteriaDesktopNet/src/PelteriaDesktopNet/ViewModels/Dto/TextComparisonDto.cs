namespace Pelteria.Dto
{
    /// <summary>The current analysis' text compared with one page.</summary>
    public class TextComparisonDto
    {
        public string Url { get; set; }
        public double Percent { get; set; }
    }
}

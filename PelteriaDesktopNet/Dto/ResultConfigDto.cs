/*
 * Carries one optional setting: the minimum number of occurrences needed to be included in the
 * report.
 */
namespace Pelteria.Dto
{
    public class ResultConfigDto
    {
        public int? MinOccurrencesToIncludeInReport { get; set; }
    }
}

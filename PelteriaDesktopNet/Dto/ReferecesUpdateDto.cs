/*
 * One reference's URL and inclusion flag, passed on to UpdateResultInclusion.
 */
namespace Pelteria.Dto
{
    public class ReferecesUpdateDto
    {
        public string? Url { get; set; }
        public bool MustInclude { get; set; }
    }
}

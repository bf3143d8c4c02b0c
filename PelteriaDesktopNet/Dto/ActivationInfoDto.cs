/*
 * Carries a serial key as a single settable string.
 */
namespace Pelteria.Dto
{
    public class ActivationInfoDto
    {
        public string SerialKey { get; set; }
    }
}

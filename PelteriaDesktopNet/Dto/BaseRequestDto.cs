/*
 * Empty base for request payloads, plus a response carrying only a message.
 */
namespace Pelteria.Dto
{
    public class BaseRequestDto
    {
        public BaseRequestDto()
        {
        }
    }
    internal class BaseResponseDto
    {
        public string Message { get; set; }
    }
}

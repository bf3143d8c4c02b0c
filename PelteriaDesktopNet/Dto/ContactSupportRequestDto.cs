/*
 * Support-contact payload: a boolean flag and an optional message and email.
 */
namespace Pelteria.Dto
{
    public class ContactSupportRequestDto
    {
        public bool SendLogConfig { get; set; }
        public string? Message { get; set; }
        public string? Email { get; set; }
    }
}

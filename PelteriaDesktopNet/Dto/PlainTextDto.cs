/*
 * Wraps a single string value in an object.
 */
namespace Pelteria.Dto
{
    public class PlainTextDto
    {
        public string Value { get; set; }
    }
}

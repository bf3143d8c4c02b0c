/*
 * A failure's code and message, with an optional Detail that may be null.
 */
namespace SelmeRex.Protocol;

public sealed class HostError
{
    public string Code { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    public string? Detail { get; set; }
}

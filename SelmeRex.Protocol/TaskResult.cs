/*
 * Outcome of one task: success, optional text content, elapsed time and an optional error.
 */
namespace SelmeRex.Protocol;

public sealed class TaskResult
{
    public bool Success { get; set; }

    public string? Content { get; set; }

    public long ElapsedMs { get; set; }

    public HostError? Error { get; set; }
}

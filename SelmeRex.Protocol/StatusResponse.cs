/*
 * Snapshot of host state: whether it accepts requests, active, completed and failed counts, the
 * concurrency limit and the uptime.
 */
namespace SelmeRex.Protocol;

public sealed class StatusResponse
{
    public bool AcceptingRequests { get; set; }

    public int ActiveRequests { get; set; }

    public int CompletedRequests { get; set; }

    public int FailedRequests { get; set; }

    public int MaxConcurrentExecutions { get; set; }

    public long UptimeMs { get; set; }
}

/*
 * Answer to a ping: a message that defaults to "pong", the uptime and the active request count.
 */
namespace SelmeRex.Protocol;

public sealed class PingResponse
{
    public string Message { get; set; } = "pong";

    public long UptimeMs { get; set; }

    public int ActiveRequests { get; set; }
}

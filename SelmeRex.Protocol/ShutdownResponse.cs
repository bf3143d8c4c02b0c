/*
 * Answer to a shutdown command: whether it was accepted and how many requests were active.
 */
namespace SelmeRex.Protocol;

public sealed class ShutdownResponse
{
    public bool Accepted { get; set; }

    public int ActiveRequests { get; set; }
}

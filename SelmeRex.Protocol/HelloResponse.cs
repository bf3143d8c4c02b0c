/*
 * Describes the host to a client: fixed name, kind, protocol version and transport strings,
 * runtime and pipe details that stay empty until filled, and lists of command kinds.
 */
using System;

namespace SelmeRex.Protocol;

public sealed class HelloResponse
{
    public string HostName { get; set; } = "PelteriaHostNative";

    public string HostKind { get; set; } = "native-aot-sidecar";

    public int ProtocolVersion { get; set; } = 5;

    public string Transport { get; set; } = "named-pipe:length-prefix:utf8-json";

    public string Runtime { get; set; } = string.Empty;

    public string Framework { get; set; } = string.Empty;

    public string OSDescription { get; set; } = string.Empty;

    public string PipeName { get; set; } = string.Empty;

    public int MaxPipeNameLength { get; set; }

    /// <summary>
    /// Array.Empty returns a shared empty array, so these lists start empty rather than null.
    /// </summary>
    public string[] SupportedCommands { get; set; } = Array.Empty<string>();

    public string[] NotSupportedRequestKinds { get; set; } = Array.Empty<string>();

    public string[] PlannedRequestKinds { get; set; } = Array.Empty<string>();
}

/*
 * Carries one command to the host: a Command name, a protocol version, an id, and payload objects
 * that stay null unless the sender sets them.
 */
using System;

namespace SelmeRex.Protocol;

public sealed class CommandRequest
{
    public int ProtocolVersion { get; set; } = 5;

    /// <summary>
    /// Each new instance gets a fresh GUID written as 32 hex digits without hyphens.
    /// </summary>
    public string RequestId { get; set; } = Guid.NewGuid().ToString("N");

    public string Command { get; set; } = string.Empty;

    public HostRequest? Request { get; set; }

    public HttpRequestRequest? HttpRequest { get; set; }

    public ExtractFileTextRequest? ExtractFileText { get; set; }

    public ExtractUrlTextRequest? ExtractUrlText { get; set; }

    public LicenseActivationRequest? ActivateLicense { get; set; }

    public LicenseVerificationRequest? VerifyLicense { get; set; }

    public SearchEngineDefinitionsRequest? SearchEngineDefinitions { get; set; }
}

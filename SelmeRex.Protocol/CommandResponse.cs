/*
 * Carries the host's answer to one command: a Success flag and an optional Error, plus one
 * nullable result property per result kind, all null until assigned.
 */
namespace SelmeRex.Protocol;

public sealed class CommandResponse
{
    /// <summary>
    /// The literal 5 is kept separately from the defaults in CommandRequest and HelloResponse, so
    /// changing one leaves the others as they are.
    /// </summary>
    public int ProtocolVersion { get; set; } = 5;

    /// <summary>
    /// Defaults to empty, unlike CommandRequest, so a response carries an id only when one is
    /// assigned.
    /// </summary>
    public string RequestId { get; set; } = string.Empty;

    public string Command { get; set; } = string.Empty;

    public bool Success { get; set; }

    public HostError? Error { get; set; }

    public HelloResponse? Hello { get; set; }

    public PingResponse? Ping { get; set; }

    public StatusResponse? Status { get; set; }

    public TaskResult? Result { get; set; }

    public HttpRequestResponse? HttpRequest { get; set; }

    public ExtractFileTextResponse? ExtractFileText { get; set; }

    public ExtractUrlTextResponse? ExtractUrlText { get; set; }

    public LicenseValidationResponse? License { get; set; }

    public LicenseStatusResponse? LicenseStatus { get; set; }

    public ClearLicenseResponse? ClearLicense { get; set; }

    public SearchEngineDefinitionsResponse? SearchEngineDefinitions { get; set; }

    public ShutdownResponse? Shutdown { get; set; }
}

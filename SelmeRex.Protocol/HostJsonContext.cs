/*
 * Defines the JSON payloads for license activation, verification, status, clearing and
 * search-engine definition fetching, and registers them with a System.Text.Json source-generated
 * context. Every type passed through this context must appear in its attribute list, because only
 * listed types get generated metadata. Properties are read and written in camelCase, so
 * SerialKeyMd5 appears as serialKeyMd5. The classes start with non-null defaults, so an omitted
 * JSON property leaves an empty string, an empty array or the stated literal rather than null.
 */
using System;
using System.Text.Json.Serialization;

namespace SelmeRex.Protocol;

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(CommandRequest))]
[JsonSerializable(typeof(CommandResponse))]
[JsonSerializable(typeof(HostRequest))]
[JsonSerializable(typeof(HttpRequestRequest))]
[JsonSerializable(typeof(HttpRequestResponse))]
[JsonSerializable(typeof(ExtractFileTextRequest))]
[JsonSerializable(typeof(ExtractFileTextResponse))]
[JsonSerializable(typeof(ExtractUrlTextRequest))]
[JsonSerializable(typeof(ExtractUrlTextResponse))]
[JsonSerializable(typeof(LicenseActivationRequest))]
[JsonSerializable(typeof(LicenseVerificationRequest))]
[JsonSerializable(typeof(LicenseValidationResponse))]
[JsonSerializable(typeof(LicenseStatusResponse))]
[JsonSerializable(typeof(ClearLicenseResponse))]
[JsonSerializable(typeof(SearchEngineDefinitionsRequest))]
[JsonSerializable(typeof(SearchEngineDefinitionsResponse))]
[JsonSerializable(typeof(HostError))]
[JsonSerializable(typeof(HostContentType))]
[JsonSerializable(typeof(HttpRequestResultKind))]
[JsonSerializable(typeof(HelloResponse))]
[JsonSerializable(typeof(PingResponse))]
[JsonSerializable(typeof(StatusResponse))]
[JsonSerializable(typeof(TaskResult))]
[JsonSerializable(typeof(ShutdownResponse))]
public sealed partial class HostJsonContext : JsonSerializerContext
{
}

/// <summary>
/// Carries the full SerialKey plus contact details, unlike the verification request, which carries
/// SerialKeyMd5 instead and has no contact fields.
/// </summary>
public sealed class LicenseActivationRequest
{
    public string SerialKey { get; set; } = string.Empty;
    public long InstallId { get; set; }
    public bool AgreeToReplaceInstallation { get; set; }
    public bool IsRemoteConnection { get; set; }
    /// <summary>
    /// Defaults to an empty array, so reading it after a payload that omits serverUrls needs no
    /// null check.
    /// </summary>
    public string[] ServerUrls { get; set; } = Array.Empty<string>();
    public string AppVersion { get; set; } = string.Empty;
    /// <summary>
    /// Falls back to the literal "IN" when not supplied, the same default the verification request
    /// uses.
    /// </summary>
    public string SearchType { get; set; } = "IN";
    public string Language { get; set; } = string.Empty;
    /// <summary>
    /// Held as a string, so its default is the text "0" rather than a number.
    /// </summary>
    public string AppDataSize { get; set; } = "0";
    public string ContactName { get; set; } = string.Empty;
    public string ContactEmail { get; set; } = string.Empty;
}

public sealed class LicenseVerificationRequest
{
    public string SerialKeyMd5 { get; set; } = string.Empty;
    public long InstallId { get; set; }
    public bool IsRemoteConnection { get; set; }
    public string[] ServerUrls { get; set; } = Array.Empty<string>();
    public string AppVersion { get; set; } = string.Empty;
    public string SearchType { get; set; } = "IN";
    public string Language { get; set; } = string.Empty;
    public string AppDataSize { get; set; } = "0";
}

public sealed class LicenseValidationResponse
{
    public string LicenseStatus { get; set; } = string.Empty;
    public string AppId { get; set; } = string.Empty;
    public string LastVersion { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public int RemainingActivations { get; set; }
    public string PreviousInstallation { get; set; } = string.Empty;
    public string LastVersionForceUpdate { get; set; } = string.Empty;
    /// <summary>
    /// Nullable, so an absent expiry is written as JSON null.
    /// </summary>
    public DateTime? Expires { get; set; }
    /// <summary>
    /// These three flags are independent booleans, so a response can report a ticket as present yet
    /// not locally valid, or not server-validated.
    /// </summary>
    public bool HasTicket { get; set; }
    public bool LocalTicketValid { get; set; }
    public bool ServerValidated { get; set; }
}

public sealed class LicenseStatusResponse
{
    public bool HasStoredTicket { get; set; }
    public bool IsTicketValid { get; set; }
    public string LicenseStatus { get; set; } = string.Empty;
    public string AppId { get; set; } = string.Empty;
    public int TicketVersion { get; set; }
    public string Audience { get; set; } = string.Empty;
    public string HwId { get; set; } = string.Empty;
    /// <summary>
    /// Nullable, unlike FetchedAtUtc on the definitions response, which is not nullable and
    /// defaults to DateTimeOffset.MinValue when unset.
    /// </summary>
    public DateTimeOffset? LastServerValidationUtc { get; set; }
    public string ErrorCode { get; set; } = string.Empty;
    public string ErrorMessage { get; set; } = string.Empty;
}

public sealed class ClearLicenseResponse
{
    /// <summary>
    /// The two flags are independent, so any combination of Cleared and HadStoredTicket can be
    /// represented.
    /// </summary>
    public bool Cleared { get; set; }
    public bool HadStoredTicket { get; set; }
}

public sealed class SearchEngineDefinitionsRequest
{
    public string SerialKeyMd5 { get; set; } = string.Empty;
    public string[] ServerUrls { get; set; } = Array.Empty<string>();
    public string AppVersion { get; set; } = string.Empty;
    public bool ForceRefresh { get; set; }
}

public sealed class SearchEngineDefinitionsResponse
{
    /// <summary>
    /// The configuration travels as a raw string, so it is serialized as one escaped JSON string
    /// value, not as a nested object.
    /// </summary>
    public string ConfigurationJson { get; set; } = string.Empty;
    public bool FromCache { get; set; }
    public DateTimeOffset FetchedAtUtc { get; set; }
}

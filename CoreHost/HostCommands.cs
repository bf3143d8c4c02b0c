using System.Text.Json.Serialization;

namespace SelmeRex.Protocol;

/// <summary>
/// A request sent over the localhost host channel.
/// </summary>
public sealed class HostRequest
{
    /// <summary>
    /// Gets or sets the command name to execute.
    /// </summary>
    public string Command { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets command-specific parameters.
    /// </summary>
    public Dictionary<string, string>? Parameters { get; set; }
}

/// <summary>
/// A generic command response returned by the host.
/// </summary>
public class CommandResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether the command succeeded.
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// Gets or sets the command result when applicable.
    /// </summary>
    public string? Result { get; set; }

    /// <summary>
    /// Gets or sets the error message when applicable.
    /// </summary>
    public string? Error { get; set; }

    /// <summary>
    /// Gets or sets optional structured error metadata when applicable.
    /// </summary>
    public HostError? ErrorInfo { get; set; }

    /// <summary>
    /// Gets or sets the wall-clock execution time in milliseconds.
    /// </summary>
    public long? ElapsedMs { get; set; }
}

/// <summary>
/// An extract-text command response returned by the host.
/// </summary>
public sealed class ExtractTextResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets the extracted text when applicable.
    /// </summary>
    public string? Text { get; set; }
}

/// <summary>
/// An HTTP request command sent from Rust to the host.
/// </summary>
public sealed class HttpRequestRequest
{
    /// <summary>
    /// Gets or sets the HTTP method.
    /// </summary>
    public string Method { get; set; } = "GET";

    /// <summary>
    /// Gets or sets the request URL.
    /// </summary>
    public string Url { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets request headers.
    /// </summary>
    public Dictionary<string, string>? Headers { get; set; }

    /// <summary>
    /// Gets or sets the request body.
    /// </summary>
    public string? Body { get; set; }

    /// <summary>
    /// Gets or sets an optional timeout in seconds.
    /// </summary>
    public int? TimeoutSecs { get; set; }

    /// <summary>
    /// Gets or sets an optional maximum response body size in megabytes.
    /// </summary>
    public int? MaxSizeMb { get; set; }
}

/// <summary>
/// An HTTP response returned by the host to Rust.
/// </summary>
public sealed class HttpRequestResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether the request completed successfully at the transport level.
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// Gets or sets the HTTP status code when available.
    /// </summary>
    public int? StatusCode { get; set; }

    /// <summary>
    /// Gets or sets response headers.
    /// </summary>
    public Dictionary<string, string>? Headers { get; set; }

    /// <summary>
    /// Gets or sets the response content type when available.
    /// </summary>
    public string? ContentType { get; set; }

    /// <summary>
    /// Gets or sets the response body as text when applicable.
    /// </summary>
    public string? Body { get; set; }

    /// <summary>
    /// Gets or sets the response body encoded as Base64 when applicable.
    /// </summary>
    public string? BodyBase64 { get; set; }

    /// <summary>
    /// Gets or sets the error message when applicable.
    /// </summary>
    public string? Error { get; set; }

    /// <summary>
    /// Gets or sets optional structured error metadata when applicable.
    /// </summary>
    public HostError? ErrorInfo { get; set; }

    /// <summary>
    /// Gets or sets the wall-clock execution time in milliseconds.
    /// </summary>
    public long? ElapsedMs { get; set; }
}

/// <summary>
/// An extract-text-from-file command sent from Rust to the host.
/// </summary>
public sealed class ExtractFileTextRequest
{
    /// <summary>
    /// Gets or sets the path to the file to extract text from.
    /// </summary>
    public string FilePath { get; set; } = string.Empty;
}

/// <summary>
/// An extract-text-from-url command sent from Rust to the host.
/// </summary>
public sealed class ExtractUrlTextRequest
{
    /// <summary>
    /// Gets or sets the URL to fetch and extract text from.
    /// </summary>
    public string Url { get; set; } = string.Empty;
}

/// <summary>
/// A command response whose result is raw text (document extracted text) rather than a bare string.
/// </summary>
public sealed class ExtractFileTextResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets the extracted text when applicable.
    /// </summary>
    public string? Text { get; set; }
}

/// <summary>
/// A command response whose result is extracted page text.
/// </summary>
public sealed class ExtractUrlTextResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets the extracted text when applicable.
    /// </summary>
    public string? Text { get; set; }
}

/// <summary>
/// A request to activate a license key over the host channel.
/// </summary>
public sealed class LicenseActivationRequest
{
    /// <summary>
    /// Gets or sets the signed license key to activate.
    /// </summary>
    public string LicenseKey { get; set; } = string.Empty;
}

/// <summary>
/// A request to verify the currently stored license key.
/// </summary>
public sealed class LicenseVerificationRequest
{
}

/// <summary>
/// A generic license validation response for activate and verify flows.
/// </summary>
public sealed class LicenseValidationResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether the presented license is valid.
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// Gets or sets the subscription status or stable error code when available.
    /// </summary>
    public string? SubscriptionStatus { get; set; }
}

/// <summary>
/// A license status response for UI entitlement checks.
/// </summary>
public sealed class LicenseStatusResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether a valid license is currently stored locally.
    /// </summary>
    public bool HasLicense { get; set; }

    /// <summary>
    /// Gets or sets the stored license tier when available.
    /// </summary>
    public string? Tier { get; set; }

    /// <summary>
    /// Gets or sets the subscription status or stable error code when available.
    /// </summary>
    public string? SubscriptionStatus { get; set; }
}

/// <summary>
/// A clear license response.
/// </summary>
public sealed class ClearLicenseResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether a stored license existed before the clear.
    /// </summary>
    public bool HadLicense { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether remote revocation was confirmed.
    /// </summary>
    public bool RemoteRevocationConfirmed { get; set; }
}

/// <summary>
/// A request to fetch built-in AI search engine definitions.
/// </summary>
public sealed class SearchEngineDefinitionsRequest
{
}

/// <summary>
/// A command response containing built-in AI search engine definitions.
/// </summary>
public sealed class SearchEngineDefinitionsResponse : CommandResponse
{
    /// <summary>
    /// Gets or sets the ordered list of engine ids.
    /// </summary>
    public string[]? EngineIds { get; set; }

    /// <summary>
    /// Gets or sets the templates keyed by engine id.
    /// </summary>
    public Dictionary<string, string>? Templates { get; set; }
}

/// <summary>
/// Source-generated JSON serializer context for host protocol types.
/// </summary>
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

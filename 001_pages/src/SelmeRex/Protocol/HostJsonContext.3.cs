#pragma warning disable CS8618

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

#pragma warning disable CS8669
#pragma warning disable CS8981
#pragma warning disable CS0618
#pragma warning disable SYSLIB1002

using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace SelmeRex.Protocol
{
    /// <summary>
    /// JSON Source Generator 上下文，生成编译时的序列化代码。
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
}

#nullable disable

namespace SelmeRex.Protocol
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(PropertyNamingPolicy = global::System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.CommandRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.CommandResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HostRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HttpRequestRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HttpRequestResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.ExtractFileTextRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.ExtractFileTextResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.ExtractUrlTextResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.LicenseActivationRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.LicenseVerificationRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.LicenseValidationResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.LicenseStatusResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.ClearLicenseResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.SearchEngineDefinitionsRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.SearchEngineDefinitionsResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HostError))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HostContentType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HttpRequestResultKind))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.HelloResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.PingResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.StatusResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.TaskResult))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::SelmeRex.Protocol.ShutdownResponse))]
    public sealed partial class HostJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}

using SelmeRex.Protocol;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace SelmeRex.Protocol
{
    public sealed partial class HostJsonContext : JsonSerializerContext
    {
        private static JsonPropertyInfo[] CommandResponsePropInit(JsonSerializerContext context)
        {
            var typedContext = (HostJsonContext)context;
            JsonSerializerOptions options = context.Options;

            var properties = new JsonPropertyInfo[17];
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.Int32,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).ProtocolVersion,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).ProtocolVersion = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "ProtocolVersion",
                JsonPropertyName = null
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).RequestId,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).RequestId = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "RequestId",
                JsonPropertyName = null
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Command,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Command = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Command",
                JsonPropertyName = null
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            var info3 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Success,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Success = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Success",
                JsonPropertyName = null
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
            var info4 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.HostError?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.HostError,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Error,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Error = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Error",
                JsonPropertyName = null
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
            var info5 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.HelloResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.HelloResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Hello,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Hello = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Hello",
                JsonPropertyName = null
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
            var info6 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.PingResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.PingResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Ping,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Ping = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Ping",
                JsonPropertyName = null
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
            var info7 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.StatusResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.StatusResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Status,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Status = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Status",
                JsonPropertyName = null
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);
            var info8 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.TaskResult?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.TaskResult,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Result,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Result = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Result",
                JsonPropertyName = null
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo(options, info8);
            var info9 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.HttpRequestResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.HttpRequestResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).HttpRequest,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).HttpRequest = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "HttpRequest",
                JsonPropertyName = null
            };
            properties[9] = JsonMetadataServices.CreatePropertyInfo(options, info9);
            var info10 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.ExtractFileTextResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.ExtractFileTextResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).ExtractFileText,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).ExtractFileText = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "ExtractFileText",
                JsonPropertyName = null
            };
            properties[10] = JsonMetadataServices.CreatePropertyInfo(options, info10);
            var info11 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.ExtractUrlTextResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.ExtractUrlTextResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).ExtractUrlText,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).ExtractUrlText = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "ExtractUrlText",
                JsonPropertyName = null
            };
            properties[11] = JsonMetadataServices.CreatePropertyInfo(options, info11);
            var info12 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.LicenseValidationResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.LicenseValidationResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).License,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).License = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "License",
                JsonPropertyName = null
            };
            properties[12] = JsonMetadataServices.CreatePropertyInfo(options, info12);
            var info13 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.LicenseStatusResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.LicenseStatusResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).LicenseStatus,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).LicenseStatus = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "LicenseStatus",
                JsonPropertyName = null
            };
            properties[13] = JsonMetadataServices.CreatePropertyInfo(options, info13);
            var info14 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.ClearLicenseResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.ClearLicenseResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).ClearLicense,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).ClearLicense = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "ClearLicense",
                JsonPropertyName = null
            };
            properties[14] = JsonMetadataServices.CreatePropertyInfo(options, info14);
            var info15 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.SearchEngineDefinitionsResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.SearchEngineDefinitionsResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).SearchEngineDefinitions,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).SearchEngineDefinitions = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "SearchEngineDefinitions",
                JsonPropertyName = null
            };
            properties[15] = JsonMetadataServices.CreatePropertyInfo(options, info15);
            var info16 = new JsonPropertyInfoValues<global::SelmeRex.Protocol.ShutdownResponse?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.CommandResponse),
                PropertyTypeInfo = typedContext.ShutdownResponse,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.CommandResponse)obj).Shutdown,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.CommandResponse)obj).Shutdown = value!,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Shutdown",
                JsonPropertyName = null
            };
            properties[16] = JsonMetadataServices.CreatePropertyInfo(options, info16);

            return properties;
        }

        private static void CommandResponseSerializeHandler(Utf8JsonWriter writer, global::SelmeRex.Protocol.CommandResponse? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteNumber(PropName_protocolVersion, value.ProtocolVersion);

            writer.WriteString(PropName_requestId, value.RequestId);

            writer.WriteString(PropName_command, value.Command);

            writer.WriteBoolean(PropName_success, value.Success);

            writer.WritePropertyName(PropName_error);
            HostErrorSerializeHandler(writer, value.Error);

            writer.WritePropertyName(PropName_hello);
            HelloResponseSerializeHandler(writer, value.Hello);

            writer.WritePropertyName(PropName_ping);
            PingResponseSerializeHandler(writer, value.Ping);

            writer.WritePropertyName(PropName_status);
            StatusResponseSerializeHandler(writer, value.Status);

            writer.WritePropertyName(PropName_result);
            TaskResultSerializeHandler(writer, value.Result);

            writer.WritePropertyName(PropName_httpRequest);
            HttpRequestResponseSerializeHandler(writer, value.HttpRequest);

            writer.WritePropertyName(PropName_extractFileText);
            ExtractFileTextResponseSerializeHandler(writer, value.ExtractFileText);

            writer.WritePropertyName(PropName_extractUrlText);
            ExtractUrlTextResponseSerializeHandler(writer, value.ExtractUrlText);

            writer.WritePropertyName(PropName_license);
            LicenseValidationResponseSerializeHandler(writer, value.License);

            writer.WritePropertyName(PropName_licenseStatus);
            LicenseStatusResponseSerializeHandler(writer, value.LicenseStatus);

            writer.WritePropertyName(PropName_clearLicense);
            ClearLicenseResponseSerializeHandler(writer, value.ClearLicense);

            writer.WritePropertyName(PropName_searchEngineDefinitions);
            SearchEngineDefinitionsResponseSerializeHandler(writer, value.SearchEngineDefinitions);

            writer.WritePropertyName(PropName_shutdown);
            ShutdownResponseSerializeHandler(writer, value.Shutdown);

            writer.WriteEndObject();
        }

        /// <summary>
        /// The default <see cref="JsonSerializerContext"/> associated with a default <see cref="JsonSerializerOptions"/> instance.
        /// </summary>
        public static HostJsonContext Default => s_defaultContext ??= new HostJsonContext(new JsonSerializerOptions(s_defaultOptions));

        /// <inheritdoc/>
        protected override JsonSerializerOptions? GeneratedSerializerOptions { get; } = s_defaultOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="HostJsonContext"/> class.
        /// </summary>
        public HostJsonContext() : base(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HostJsonContext"/> class
        /// with a specified <see cref="JsonSerializerOptions"/>.
        /// </summary>
        public HostJsonContext(JsonSerializerOptions? options) : base(options)
        {
        }

        private JsonConverter? GetRuntimeProvidedCustomConverter(Type type)
        {
            IList<JsonConverter> converters = Options.Converters;
            for (int i = 0; i < converters.Count; i++)
            {
                JsonConverter converter = converters[i];
                if (converter.CanConvert(type))
                {
                    if (converter is JsonConverterFactory factory)
                    {
                        converter = factory.CreateConverter(type, Options);
                        if (converter is null or JsonConverterFactory)
                        {
                            throw new InvalidOperationException(string.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
                        }
                    }

                    return converter;
                }
            }

            return null;
        }

        /// <inheritdoc/>
        public override JsonTypeInfo? GetTypeInfo(Type type)
        {
            if (type == typeof(global::SelmeRex.Protocol.CommandRequest))
            {
                return this.CommandRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.CommandResponse))
            {
                return this.CommandResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.HostRequest))
            {
                return this.HostRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.HttpRequestRequest))
            {
                return this.HttpRequestRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.HttpRequestResponse))
            {
                return this.HttpRequestResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.ExtractFileTextRequest))
            {
                return this.ExtractFileTextRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.ExtractFileTextResponse))
            {
                return this.ExtractFileTextResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest))
            {
                return this.ExtractUrlTextRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.ExtractUrlTextResponse))
            {
                return this.ExtractUrlTextResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.LicenseActivationRequest))
            {
                return this.LicenseActivationRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.LicenseVerificationRequest))
            {
                return this.LicenseVerificationRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.LicenseValidationResponse))
            {
                return this.LicenseValidationResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.LicenseStatusResponse))
            {
                return this.LicenseStatusResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.ClearLicenseResponse))
            {
                return this.ClearLicenseResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.SearchEngineDefinitionsRequest))
            {
                return this.SearchEngineDefinitionsRequest;
            }
            if (type == typeof(global::SelmeRex.Protocol.SearchEngineDefinitionsResponse))
            {
                return this.SearchEngineDefinitionsResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.HostError))
            {
                return this.HostError;
            }
            if (type == typeof(global::SelmeRex.Protocol.HostContentType))
            {
                return this.HostContentType;
            }
            if (type == typeof(global::SelmeRex.Protocol.HttpRequestResultKind))
            {
                return this.HttpRequestResultKind;
            }
            if (type == typeof(global::SelmeRex.Protocol.HelloResponse))
            {
                return this.HelloResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.PingResponse))
            {
                return this.PingResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.StatusResponse))
            {
                return this.StatusResponse;
            }
            if (type == typeof(global::SelmeRex.Protocol.TaskResult))
            {
                return this.TaskResult;
            }
            if (type == typeof(global::SelmeRex.Protocol.ShutdownResponse))
            {
                return this.ShutdownResponse;
            }
            if (type == typeof(global::System.DateTime))
            {
                return DateTime;
            }
            if (type == typeof(global::System.DateTimeOffset))
            {
                return DateTimeOffset;
            }
            return null;
        }
    }
}

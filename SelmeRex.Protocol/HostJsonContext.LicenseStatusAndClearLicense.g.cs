#nullable disable annotations

namespace SelmeRex.Protocol
{
    using global::System;
    using global::System.Buffers;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    public sealed partial class HostJsonContext : JsonSerializerContext
    {
        private static void LicenseValidationResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::SelmeRex.Protocol.LicenseValidationResponse value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteString(PropName_licenseStatus, value.LicenseStatus);
            writer.WriteString(PropName_appId, value.AppId);
            writer.WriteString(PropName_lastVersion, value.LastVersion);
            writer.WriteString(PropName_message, value.Message);
            writer.WriteString(PropName_previousInstallation, value.PreviousInstallation);
            writer.WriteNumber(PropName_remainingActivations, value.RemainingActivations);
            writer.WriteString(PropName_lastVersionForceUpdate, value.LastVersionForceUpdate);
            writer.WritePropertyName(PropName_expires);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.Expires, Default.NullableDateTime);
            writer.WriteBoolean(PropName_hasTicket, value.HasTicket);
            writer.WriteBoolean(PropName_localTicketValid, value.LocalTicketValid);
            writer.WriteBoolean(PropName_serverValidated, value.ServerValidated);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::System.DateTimeOffset> DateTimeOffset
        {
            get
            {
                if (_DateTimeOffset == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::System.DateTimeOffset))) != null)
                    {
                        _DateTimeOffset = JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset>(Options, customConverter);
                    }
                    else
                    {
                        _DateTimeOffset = JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset>(Options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DateTimeOffsetConverter);
                    }
                }

                return _DateTimeOffset;
            }
        }

        public JsonTypeInfo<global::System.DateTimeOffset?> NullableDateTimeOffset
        {
            get
            {
                if (_NullableDateTimeOffset == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::System.DateTimeOffset?))) != null)
                    {
                        _NullableDateTimeOffset = JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset?>(Options, customConverter);
                    }
                    else
                    {
                        _NullableDateTimeOffset = JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset?>(Options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<global::System.DateTimeOffset>(DateTimeOffset));
                    }
                }

                return _NullableDateTimeOffset;
            }
        }

        public JsonTypeInfo<global::SelmeRex.Protocol.LicenseStatusResponse> LicenseStatusResponse
        {
            get
            {
                if (_LicenseStatusResponse == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.LicenseStatusResponse))) != null)
                    {
                        _LicenseStatusResponse = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.LicenseStatusResponse>(Options, customConverter);
                    }
                    else
                    {
                        JsonObjectInfoValues<global::SelmeRex.Protocol.LicenseStatusResponse> objectInfo = new JsonObjectInfoValues<global::SelmeRex.Protocol.LicenseStatusResponse>
                        {
                            ObjectCreator = () => new global::SelmeRex.Protocol.LicenseStatusResponse(),
                            ObjectWithParameterizedConstructorCreator = null,
                            PropertyMetadataInitializer = LicenseStatusResponsePropInit,
                            ConstructorParameterMetadataInitializer = null,
                            NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.Strict,
                            SerializeHandler = LicenseStatusResponseSerializeHandler
                        };
                        _LicenseStatusResponse = JsonMetadataServices.CreateObjectInfo<global::SelmeRex.Protocol.LicenseStatusResponse>(Options, objectInfo);
                    }
                }

                return _LicenseStatusResponse;
            }
        }

        private static JsonPropertyInfo[] LicenseStatusResponsePropInit(JsonSerializerContext context)
        {
            var typedContext = (HostJsonContext)context;
            JsonSerializerOptions options = context.Options;

            JsonPropertyInfo[] properties = new JsonPropertyInfo[10];

            var info0 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).HasStoredTicket,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).HasStoredTicket = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HasStoredTicket",
                JsonPropertyName = null
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

            var info1 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).IsTicketValid,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).IsTicketValid = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsTicketValid",
                JsonPropertyName = null
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).LicenseStatus,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).LicenseStatus = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LicenseStatus",
                JsonPropertyName = null
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).AppId,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).AppId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AppId",
                JsonPropertyName = null
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            var info4 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.Int32,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).TicketVersion,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).TicketVersion = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TicketVersion",
                JsonPropertyName = null
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<int>(options, info4);

            var info5 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).Audience,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).Audience = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Audience",
                JsonPropertyName = null
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo<string>(options, info5);

            var info6 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).HwId,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).HwId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HwId",
                JsonPropertyName = null
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo<string>(options, info6);

            var info7 = new JsonPropertyInfoValues<global::System.DateTimeOffset?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.NullableDateTimeOffset,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).LastServerValidationUtc,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).LastServerValidationUtc = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LastServerValidationUtc",
                JsonPropertyName = null
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo<global::System.DateTimeOffset?>(options, info7);

            var info8 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).ErrorCode,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).ErrorCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ErrorCode",
                JsonPropertyName = null
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo<string>(options, info8);

            var info9 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseStatusResponse),
                PropertyTypeInfo = typedContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).ErrorMessage,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseStatusResponse)obj).ErrorMessage = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ErrorMessage",
                JsonPropertyName = null
            };
            properties[9] = JsonMetadataServices.CreatePropertyInfo<string>(options, info9);

            return properties;
        }

        private static void LicenseStatusResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::SelmeRex.Protocol.LicenseStatusResponse value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteBoolean(PropName_hasStoredTicket, value.HasStoredTicket);
            writer.WriteBoolean(PropName_isTicketValid, value.IsTicketValid);
            writer.WriteString(PropName_licenseStatus, value.LicenseStatus);
            writer.WriteString(PropName_appId, value.AppId);
            writer.WriteNumber(PropName_ticketVersion, value.TicketVersion);
            writer.WriteString(PropName_audience, value.Audience);
            writer.WriteString(PropName_hwId, value.HwId);
            writer.WritePropertyName(PropName_lastServerValidationUtc);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.LastServerValidationUtc, Default.NullableDateTimeOffset);
            writer.WriteString(PropName_errorCode, value.ErrorCode);
            writer.WriteString(PropName_errorMessage, value.ErrorMessage);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::SelmeRex.Protocol.ClearLicenseResponse> ClearLicenseResponse
        {
            get
            {
                if (_ClearLicenseResponse == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.ClearLicenseResponse))) != null)
                    {
                        _ClearLicenseResponse = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.ClearLicenseResponse>(Options, customConverter);
                    }
                    else
                    {
                        JsonObjectInfoValues<global::SelmeRex.Protocol.ClearLicenseResponse> objectInfo = new JsonObjectInfoValues<global::SelmeRex.Protocol.ClearLicenseResponse>
                        {
                            ObjectCreator = () => new global::SelmeRex.Protocol.ClearLicenseResponse(),
                            ObjectWithParameterizedConstructorCreator = null,
                            PropertyMetadataInitializer = ClearLicenseResponsePropInit,
                            ConstructorParameterMetadataInitializer = null,
                            NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.Strict,
                            SerializeHandler = ClearLicenseResponseSerializeHandler
                        };
                        _ClearLicenseResponse = JsonMetadataServices.CreateObjectInfo<global::SelmeRex.Protocol.ClearLicenseResponse>(Options, objectInfo);
                    }
                }

                return _ClearLicenseResponse;
            }
        }

        private static JsonPropertyInfo[] ClearLicenseResponsePropInit(JsonSerializerContext context)
        {
            var typedContext = (HostJsonContext)context;
            JsonSerializerOptions options = context.Options;

            JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

            var info0 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.ClearLicenseResponse),
                PropertyTypeInfo = typedContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.ClearLicenseResponse)obj).Cleared,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.ClearLicenseResponse)obj).Cleared = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Cleared",
                JsonPropertyName = null
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

            var info1 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.ClearLicenseResponse),
                PropertyTypeInfo = typedContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.ClearLicenseResponse)obj).HadStoredTicket,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.ClearLicenseResponse)obj).HadStoredTicket = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HadStoredTicket",
                JsonPropertyName = null
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info1);

            return properties;
        }

        private static void ClearLicenseResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::SelmeRex.Protocol.ClearLicenseResponse value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteBoolean(PropName_cleared, value.Cleared);
            writer.WriteBoolean(PropName_hadStoredTicket, value.HadStoredTicket);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::SelmeRex.Protocol.SearchEngineDefinitionsResponse> SearchEngineDefinitionsResponse
        {
            get
            {
                if (_SearchEngineDefinitionsResponse == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.SearchEngineDefinitionsResponse))) != null)
                    {
                        _SearchEngineDefinitionsResponse = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.SearchEngineDefinitionsResponse>(Options, customConverter);
                    }
                    else
                    {
                        JsonObjectInfoValues<global::SelmeRex.Protocol.SearchEngineDefinitionsResponse> objectInfo = new JsonObjectInfoValues<global::SelmeRex.Protocol.SearchEngineDefinitionsResponse>
                        {
                            ObjectCreator = () => new global::SelmeRex.Protocol.SearchEngineDefinitionsResponse(),
                            ObjectWithParameterizedConstructorCreator = null,
                            PropertyMetadataInitializer = SearchEngineDefinitionsResponsePropInit,
                            ConstructorParameterMetadataInitializer = null,
                            NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.Strict,
                            SerializeHandler = SearchEngineDefinitionsResponseSerializeHandler
                        };
                        _SearchEngineDefinitionsResponse = JsonMetadataServices.CreateObjectInfo<global::SelmeRex.Protocol.SearchEngineDefinitionsResponse>(Options, objectInfo);
                    }
                }

                return _SearchEngineDefinitionsResponse;
            }
        }
    }
}

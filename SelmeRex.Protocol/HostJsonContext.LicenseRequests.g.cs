using SelmeRex.Protocol;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace SelmeRex.Protocol
{
    public sealed partial class HostJsonContext : JsonSerializerContext
    {
        public JsonTypeInfo<global::SelmeRex.Protocol.LicenseActivationRequest> LicenseActivationRequest
        {
            get
            {
                if (_LicenseActivationRequest == null)
                {
                    JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.LicenseActivationRequest))) != null)
                    {
                        _LicenseActivationRequest = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.LicenseActivationRequest>(Options, customConverter);
                    }
                    else
                    {
                        var objectInfo = new JsonObjectInfoValues<global::SelmeRex.Protocol.LicenseActivationRequest>()
                        {
                            ObjectCreator = () => new global::SelmeRex.Protocol.LicenseActivationRequest(),
                            ObjectWithParameterizedConstructorCreator = null,
                            PropertyMetadataInitializer = _ => LicenseActivationRequestPropInit(_),
                            ConstructorParameterMetadataInitializer = null,
                            NumberHandling = JsonNumberHandling.Strict,
                            SerializeHandler = LicenseActivationRequestSerializeHandler
                        };
                        _LicenseActivationRequest = JsonMetadataServices.CreateObjectInfo<global::SelmeRex.Protocol.LicenseActivationRequest>(Options, objectInfo);
                    }
                }

                return _LicenseActivationRequest;
            }
        }

        private static JsonPropertyInfo[] LicenseActivationRequestPropInit(JsonSerializerContext context)
        {
            var jsonContext = (HostJsonContext)context;
            var options = context.Options;

            var jsonPropertyInfo0 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).SerialKey,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).SerialKey = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SerialKey",
                JsonPropertyName = null
            });

            var jsonPropertyInfo1 = JsonMetadataServices.CreatePropertyInfo<long>(options, new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.Int64,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).InstallId,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).InstallId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "InstallId",
                JsonPropertyName = null
            });

            var jsonPropertyInfo2 = JsonMetadataServices.CreatePropertyInfo<string[]>(options, new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.StringArray,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).ServerUrls,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).ServerUrls = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ServerUrls",
                JsonPropertyName = null
            });

            var jsonPropertyInfo3 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).AppVersion,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).AppVersion = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AppVersion",
                JsonPropertyName = null
            });

            var jsonPropertyInfo4 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).SearchType,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).SearchType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SearchType",
                JsonPropertyName = null
            });

            var jsonPropertyInfo5 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).Language,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null
            });

            var jsonPropertyInfo6 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).AppDataSize,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).AppDataSize = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AppDataSize",
                JsonPropertyName = null
            });

            var jsonPropertyInfo7 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).ContactName,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).ContactName = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ContactName",
                JsonPropertyName = null
            });

            var jsonPropertyInfo8 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).ContactEmail,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).ContactEmail = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ContactEmail",
                JsonPropertyName = null
            });

            var jsonPropertyInfo9 = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).AgreeToReplaceInstallation,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).AgreeToReplaceInstallation = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AgreeToReplaceInstallation",
                JsonPropertyName = null
            });

            var jsonPropertyInfo10 = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseActivationRequest),
                PropertyTypeInfo = jsonContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).IsRemoteConnection,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseActivationRequest)obj).IsRemoteConnection = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsRemoteConnection",
                JsonPropertyName = null
            });

            return new JsonPropertyInfo[]
            {
                jsonPropertyInfo0,
                jsonPropertyInfo1,
                jsonPropertyInfo2,
                jsonPropertyInfo3,
                jsonPropertyInfo4,
                jsonPropertyInfo5,
                jsonPropertyInfo6,
                jsonPropertyInfo7,
                jsonPropertyInfo8,
                jsonPropertyInfo9,
                jsonPropertyInfo10
            };
        }

        private static void LicenseActivationRequestSerializeHandler(Utf8JsonWriter writer, global::SelmeRex.Protocol.LicenseActivationRequest value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_serialKey, value.SerialKey);
            writer.WriteNumber(PropName_installId, value.InstallId);
            writer.WritePropertyName(PropName_serverUrls);
            StringArraySerializeHandler(writer, value.ServerUrls);
            writer.WriteString(PropName_appVersion, value.AppVersion);
            writer.WriteString(PropName_searchType, value.SearchType);
            writer.WriteString(PropName_language, value.Language);
            writer.WriteString(PropName_appDataSize, value.AppDataSize);
            writer.WriteString(PropName_contactName, value.ContactName);
            writer.WriteString(PropName_contactEmail, value.ContactEmail);
            writer.WriteBoolean(PropName_agreeToReplaceInstallation, value.AgreeToReplaceInstallation);
            writer.WriteBoolean(PropName_isRemoteConnection, value.IsRemoteConnection);
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::SelmeRex.Protocol.LicenseVerificationRequest> LicenseVerificationRequest
        {
            get
            {
                if (_LicenseVerificationRequest == null)
                {
                    JsonConverter customConverter;
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.LicenseVerificationRequest))) != null)
                    {
                        _LicenseVerificationRequest = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.LicenseVerificationRequest>(Options, customConverter);
                    }
                    else
                    {
                        var objectInfo = new JsonObjectInfoValues<global::SelmeRex.Protocol.LicenseVerificationRequest>()
                        {
                            ObjectCreator = () => new global::SelmeRex.Protocol.LicenseVerificationRequest(),
                            ObjectWithParameterizedConstructorCreator = null,
                            PropertyMetadataInitializer = _ => LicenseVerificationRequestPropInit(_),
                            ConstructorParameterMetadataInitializer = null,
                            NumberHandling = JsonNumberHandling.Strict,
                            SerializeHandler = LicenseVerificationRequestSerializeHandler
                        };
                        _LicenseVerificationRequest = JsonMetadataServices.CreateObjectInfo<global::SelmeRex.Protocol.LicenseVerificationRequest>(Options, objectInfo);
                    }
                }

                return _LicenseVerificationRequest;
            }
        }

        private static JsonPropertyInfo[] LicenseVerificationRequestPropInit(JsonSerializerContext context)
        {
            var jsonContext = (HostJsonContext)context;
            var options = context.Options;

            var jsonPropertyInfo0 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).SerialKeyMd5,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).SerialKeyMd5 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SerialKeyMd5",
                JsonPropertyName = null
            });

            var jsonPropertyInfo1 = JsonMetadataServices.CreatePropertyInfo<long>(options, new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.Int64,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).InstallId,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).InstallId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "InstallId",
                JsonPropertyName = null
            });

            var jsonPropertyInfo2 = JsonMetadataServices.CreatePropertyInfo<string[]>(options, new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.StringArray,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).ServerUrls,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).ServerUrls = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ServerUrls",
                JsonPropertyName = null
            });

            var jsonPropertyInfo3 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).AppVersion,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).AppVersion = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AppVersion",
                JsonPropertyName = null
            });

            var jsonPropertyInfo4 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).SearchType,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).SearchType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SearchType",
                JsonPropertyName = null
            });

            var jsonPropertyInfo5 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).Language,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null
            });

            var jsonPropertyInfo6 = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.String,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).AppDataSize,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).AppDataSize = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AppDataSize",
                JsonPropertyName = null
            });

            var jsonPropertyInfo7 = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::SelmeRex.Protocol.LicenseVerificationRequest),
                PropertyTypeInfo = jsonContext.Boolean,
                Converter = null,
                Getter = static obj => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).IsRemoteConnection,
                Setter = static (obj, value) => ((global::SelmeRex.Protocol.LicenseVerificationRequest)obj).IsRemoteConnection = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsRemoteConnection",
                JsonPropertyName = null
            });

            return new JsonPropertyInfo[]
            {
                jsonPropertyInfo0,
                jsonPropertyInfo1,
                jsonPropertyInfo2,
                jsonPropertyInfo3,
                jsonPropertyInfo4,
                jsonPropertyInfo5,
                jsonPropertyInfo6,
                jsonPropertyInfo7
            };
        }
    }
}

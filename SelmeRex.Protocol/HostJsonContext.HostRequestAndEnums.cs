/*
 * Supplies System.Text.Json source-generated metadata for HostRequest and for the
 * HttpRequestResultKind and HostContentType enums, so the serializer can work without reflection.
 * HostRequestPropInit builds one property descriptor per HostRequest property, with static getter
 * and setter lambdas that the serializer uses to read and write values through the metadata path.
 * HostRequestSerializeHandler is a direct writer that emits the same twenty properties in the same
 * order straight to a Utf8JsonWriter, using the PropName_ name values instead of the descriptor
 * array. The enum accessors each build their JsonTypeInfo on first use and cache it in a backing
 * field, preferring a converter registered in Options over the built-in one.
 * NullableHostContentType is built from HostContentType, so the first read of the nullable
 * accessor also creates and caches the plain enum metadata.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace SelmeRex.Protocol;

public sealed partial class HostJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Returns the HostRequest property descriptors that the serializer uses when reading, and when
    /// writing through metadata instead of the direct handler. Each entry pairs a CLR property name
    /// with typed getter and setter delegates that cast the boxed object to HostRequest. The
    /// descriptors are built in a fixed order, and the order matches the write order in
    /// HostRequestSerializeHandler.
    /// </summary>
    private static JsonPropertyInfo[] HostRequestPropInit(JsonSerializerContext context)
    {
        // The cast requires that the context passed in be this HostJsonContext; any other
        // JsonSerializerContext throws InvalidCastException here. The typed reference gives access
        // to the String, Boolean and Int32 type infos of the same context, so every property
        // shares those cached infos.
        HostJsonContext typedContext = (HostJsonContext)context;
        // All descriptors are created against these options, so naming policy, null handling and
        // number handling come from the context's options, not from the individual entries.
        JsonSerializerOptions options = context.Options;

        // The array length must equal the number of descriptors filled below, which are indices 0
        // to 19. Adding a HostRequest property means raising this size, adding a descriptor at the
        // next index, and adding a matching write in HostRequestSerializeHandler, or the two paths
        // will produce different JSON.
        JsonPropertyInfo[] properties = new JsonPropertyInfo[20];

        // PropertyName holds the CLR name, and JsonPropertyName is null, so the JSON name is
        // derived from the options' naming policy rather than fixed here. Converter null means the
        // String type info's converter is used.
        var info0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).Url,
            Setter = static (obj, value) => ((HostRequest)obj).Url = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Url",
            JsonPropertyName = null
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

        var info1 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyServer,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyServer = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyServer",
            JsonPropertyName = null
        };

        properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

        var info2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyUserName,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyUserName = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyUserName",
            JsonPropertyName = null
        };

        properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

        var info3 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyPassword,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyPassword = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyPassword",
            JsonPropertyName = null
        };

        properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

        var info4 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyDomain,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyDomain = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyDomain",
            JsonPropertyName = null
        };

        properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);

        // Boolean properties use the shared Boolean type info, so the JSON value must be the
        // literal true or false; a quoted "true" is rejected by the default converter.
        var info5 = new JsonPropertyInfoValues<bool>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Boolean,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyUseSystemSettings,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyUseSystemSettings = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyUseSystemSettings",
            JsonPropertyName = null
        };

        properties[5] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info5);

        var info6 = new JsonPropertyInfoValues<bool>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Boolean,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyUseDefaultCredentials,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyUseDefaultCredentials = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyUseDefaultCredentials",
            JsonPropertyName = null
        };

        properties[6] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info6);

        var info7 = new JsonPropertyInfoValues<bool>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Boolean,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyUseNetworkCredentials,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyUseNetworkCredentials = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyUseNetworkCredentials",
            JsonPropertyName = null
        };

        properties[7] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info7);

        var info8 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ProxyServerForRequest,
            Setter = static (obj, value) => ((HostRequest)obj).ProxyServerForRequest = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ProxyServerForRequest",
            JsonPropertyName = null
        };

        properties[8] = JsonMetadataServices.CreatePropertyInfo<string>(options, info8);

        // NumberHandling null defers to the options, so under default options a value such as
        // 30000 must arrive as a JSON number; the string "30000" is accepted only if the options
        // allow reading numbers from strings.
        var info9 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Int32,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).MaxDownloadSize,
            Setter = static (obj, value) => ((HostRequest)obj).MaxDownloadSize = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "MaxDownloadSize",
            JsonPropertyName = null
        };

        properties[9] = JsonMetadataServices.CreatePropertyInfo<int>(options, info9);

        var info10 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Int32,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).TimeOutFileDownload,
            Setter = static (obj, value) => ((HostRequest)obj).TimeOutFileDownload = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "TimeOutFileDownload",
            JsonPropertyName = null
        };

        properties[10] = JsonMetadataServices.CreatePropertyInfo<int>(options, info10);

        // TimeOut, TimeOutFileDownload and TimeOutPageDownload are separate Int32 properties at
        // indices 11, 10 and 12; none is derived from another here.
        var info11 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Int32,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).TimeOut,
            Setter = static (obj, value) => ((HostRequest)obj).TimeOut = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "TimeOut",
            JsonPropertyName = null
        };

        properties[11] = JsonMetadataServices.CreatePropertyInfo<int>(options, info11);

        var info12 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.Int32,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).TimeOutPageDownload,
            Setter = static (obj, value) => ((HostRequest)obj).TimeOutPageDownload = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "TimeOutPageDownload",
            JsonPropertyName = null
        };

        properties[12] = JsonMetadataServices.CreatePropertyInfo<int>(options, info12);

        // The Selector… string properties at indices 13 to 16 follow the same pattern as the other
        // strings, using the String type info with no custom converter.
        var info13 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).SelectorQueryField,
            Setter = static (obj, value) => ((HostRequest)obj).SelectorQueryField = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "SelectorQueryField",
            JsonPropertyName = null
        };

        properties[13] = JsonMetadataServices.CreatePropertyInfo<string>(options, info13);

        var info14 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).SelectorSearchBtn,
            Setter = static (obj, value) => ((HostRequest)obj).SelectorSearchBtn = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "SelectorSearchBtn",
            JsonPropertyName = null
        };

        properties[14] = JsonMetadataServices.CreatePropertyInfo<string>(options, info14);

        var info15 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).SelectorFormSubmit,
            Setter = static (obj, value) => ((HostRequest)obj).SelectorFormSubmit = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "SelectorFormSubmit",
            JsonPropertyName = null
        };

        properties[15] = JsonMetadataServices.CreatePropertyInfo<string>(options, info15);

        var info16 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).SelectorConsentButton,
            Setter = static (obj, value) => ((HostRequest)obj).SelectorConsentButton = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "SelectorConsentButton",
            JsonPropertyName = null
        };

        properties[16] = JsonMetadataServices.CreatePropertyInfo<string>(options, info16);

        var info17 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).QueryText,
            Setter = static (obj, value) => ((HostRequest)obj).QueryText = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "QueryText",
            JsonPropertyName = null
        };

        properties[17] = JsonMetadataServices.CreatePropertyInfo<string>(options, info17);

        var info18 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).ExtraData,
            Setter = static (obj, value) => ((HostRequest)obj).ExtraData = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ExtraData",
            JsonPropertyName = null
        };

        properties[18] = JsonMetadataServices.CreatePropertyInfo<string>(options, info18);

        // WaitForString is the last descriptor and fills index 19, the final slot of the
        // twenty-element array.
        var info19 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(HostRequest),
            PropertyTypeInfo = typedContext.String,
            Converter = null,
            Getter = static obj => ((HostRequest)obj).WaitForString,
            Setter = static (obj, value) => ((HostRequest)obj).WaitForString = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "WaitForString",
            JsonPropertyName = null
        };

        properties[19] = JsonMetadataServices.CreatePropertyInfo<string>(options, info19);

        // The array is returned as filled; entries keep the index order in which they were
        // assigned.
        return properties;
    }

    /// <summary>
    /// Serialize function for type HostRequest
    /// </summary>
    private static void HostRequestSerializeHandler(Utf8JsonWriter writer, HostRequest value)
    {
        // A null HostRequest is written as the JSON literal null, not as an empty object, and no
        // properties are written.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        // Properties are written in the same order as the descriptor array, always all twenty,
        // with no property skipped for holding a default or null value.
        writer.WriteStartObject();
        // Each name comes from a PropName_ value rather than from the options' naming policy at
        // write time, so the emitted names are fixed by those values. WriteString writes JSON null
        // when the string value is null, so a HostRequest with a null Url produces a null value
        // under the url name rather than omitting it.
        writer.WriteString(PropName_url, value.Url);
        writer.WriteString(PropName_proxyServer, value.ProxyServer);
        writer.WriteString(PropName_proxyUserName, value.ProxyUserName);
        writer.WriteString(PropName_proxyPassword, value.ProxyPassword);
        writer.WriteString(PropName_proxyDomain, value.ProxyDomain);
        // The three proxy flags are written as JSON true or false, in the order system settings,
        // default credentials, network credentials.
        writer.WriteBoolean(PropName_proxyUseSystemSettings, value.ProxyUseSystemSettings);
        writer.WriteBoolean(PropName_proxyUseDefaultCredentials, value.ProxyUseDefaultCredentials);
        writer.WriteBoolean(PropName_proxyUseNetworkCredentials, value.ProxyUseNetworkCredentials);
        writer.WriteString(PropName_proxyServerForRequest, value.ProxyServerForRequest);
        // Int32 values are written as plain JSON numbers, so a MaxDownloadSize of 1048576 appears
        // as 1048576 with no quoting, whatever the number handling configured in the options.
        writer.WriteNumber(PropName_maxDownloadSize, value.MaxDownloadSize);
        writer.WriteNumber(PropName_timeOutFileDownload, value.TimeOutFileDownload);
        writer.WriteNumber(PropName_timeOut, value.TimeOut);
        writer.WriteNumber(PropName_timeOutPageDownload, value.TimeOutPageDownload);
        writer.WriteString(PropName_selectorQueryField, value.SelectorQueryField);
        writer.WriteString(PropName_selectorSearchBtn, value.SelectorSearchBtn);
        writer.WriteString(PropName_selectorFormSubmit, value.SelectorFormSubmit);
        writer.WriteString(PropName_selectorConsentButton, value.SelectorConsentButton);
        writer.WriteString(PropName_queryText, value.QueryText);
        writer.WriteString(PropName_extraData, value.ExtraData);
        writer.WriteString(PropName_waitForString, value.WaitForString);

        // Closes the object opened above; every WriteStartObject here is balanced by this single
        // WriteEndObject.
        writer.WriteEndObject();
    }

    /// <summary>
    /// Gets metadata for the HttpRequestResultKind type.
    /// </summary>
    public JsonTypeInfo<HttpRequestResultKind> HttpRequestResultKind
    {
        get
        {
            // The backing field doubles as the cache: once set, later reads return the same
            // JsonTypeInfo without consulting Options again.
            if (_HttpRequestResultKind == null)
            {
                // Skips the converter search entirely when the options hold no registered
                // converters, the common case in which only the built-in enum converter can apply.
                if (Options.Converters.Count > 0) // Runtime value converter lookup required.
                {
                    JsonConverter? customConverter;
                    // GetRuntimeProvidedCustomConverter looks through Options.Converters for one
                    // that handles HttpRequestResultKind. If one is found it takes priority over
                    // the built-in enum converter, and the metadata built from it is cached and
                    // returned immediately.
                    if ((customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.HttpRequestResultKind))) != null)
                    {
                        _HttpRequestResultKind = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.HttpRequestResultKind>(Options, customConverter);
                        return _HttpRequestResultKind;
                    }
                }

                // Falls back to the library's built-in enum converter, which by default reads and
                // writes enum values as their underlying integers, so a value whose underlying
                // number is 2 is written as 2. This line runs when no converters are registered,
                // or when none of them handles the type.
                _HttpRequestResultKind = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.HttpRequestResultKind>(Options, JsonMetadataServices.GetEnumConverter<global::SelmeRex.Protocol.HttpRequestResultKind>(Options));
            }

            // Returns the cached metadata from this call or an earlier one; both the
            // custom-converter branch and the fallback assign the same field.
            return _HttpRequestResultKind;
        }
    }

    /// <summary>
    /// Gets metadata for the HostContentType type.
    /// </summary>
    public JsonTypeInfo<HostContentType> HostContentType
    {
        get
        {
            // Same lazy pattern as HttpRequestResultKind: the first read decides between a
            // registered converter and the built-in enum converter, and the choice is then fixed
            // for this context instance.
            if (_HostContentType == null)
            {
                if (Options.Converters.Count > 0) // Runtime value converter lookup required.
                {
                    JsonConverter? customConverter;
                    // A registered converter for HostContentType found here is also reused by
                    // NullableHostContentType, because the nullable metadata is built on top of
                    // this property.
                    if ((customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.HostContentType))) != null)
                    {
                        _HostContentType = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.HostContentType>(Options, customConverter);
                        return _HostContentType;
                    }
                }

                // Built-in enum converter for HostContentType, used when Options supplies none for
                // this type; numeric representation applies by default.
                _HostContentType = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.HostContentType>(Options, JsonMetadataServices.GetEnumConverter<global::SelmeRex.Protocol.HostContentType>(Options));
            }

            return _HostContentType;
        }
    }

    /// <summary>
    /// Gets metadata for the HostContentType? type.
    /// </summary>
    public JsonTypeInfo<HostContentType?> NullableHostContentType
    {
        get
        {
            // The nullable metadata is cached separately from the plain enum metadata, so
            // HostContentType and HostContentType? each hold their own JsonTypeInfo.
            if (_NullableHostContentType == null)
            {
                if (Options.Converters.Count > 0) // Runtime value converter lookup required.
                {
                    JsonConverter? customConverter;
                    // The search uses the nullable type itself, so only a converter that handles
                    // HostContentType? directly is taken here; a converter for plain
                    // HostContentType is picked up through the fallback below instead.
                    if ((customConverter = GetRuntimeProvidedCustomConverter(typeof(global::SelmeRex.Protocol.HostContentType?))) != null)
                    {
                        _NullableHostContentType = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.HostContentType?>(Options, customConverter);
                        return _NullableHostContentType;
                    }
                }

                // The nullable converter wraps the converter of the HostContentType metadata,
                // reading the HostContentType property and so creating and caching it if needed. A
                // JSON null maps to a null HostContentType?, and any other token is handed to the
                // wrapped enum converter.
                _NullableHostContentType = JsonMetadataServices.CreateValueInfo<global::SelmeRex.Protocol.HostContentType?>(Options, JsonMetadataServices.GetNullableConverter<global::SelmeRex.Protocol.HostContentType>(HostContentType));
            }

            // Returns the cached nullable metadata; after the first call neither Options nor the
            // HostContentType property is consulted again by this getter.
            return _NullableHostContentType;
        }
    }
}

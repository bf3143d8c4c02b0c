/*
 * Describes to System.Text.Json how to read and write ExtractUrlTextRequest, and supplies cached
 * type metadata for long and for string arrays, as part of HostJsonContext.
 * ExtractUrlTextRequestPropInit builds one descriptor for each of the request's 19 properties, and
 * each descriptor has static getter and setter delegates that the serializer uses to bind JSON
 * members to properties. ExtractUrlTextRequestSerializeHandler writes the same 19 properties
 * straight to a Utf8JsonWriter, in the same order. Int64 and StringArray build their metadata on
 * first access, keep it in a backing field and return that instance afterward. Both prefer a
 * converter registered on the context's options over the built-in one. Descriptors take their
 * property and element metadata from the same context instance, so they share its options.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using SelmeRex.Protocol;

namespace SelmeRex.Protocol
{
    public sealed partial class HostJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
        /// <summary>
        /// Returns the request's property descriptors in a fixed order. Strings hold the URL,
        /// proxy, header and directory values, booleans the flags, and ints the size, timeout and
        /// text-limit values, plus one nullable HostContentType. The context argument is cast to
        /// HostJsonContext because the per-type metadata (String, Boolean, Int32,
        /// NullableHostContentType) is read from its properties, so passing any other
        /// JsonSerializerContext throws InvalidCastException at the cast. Adding a property to the
        /// request means raising the array size, adding a descriptor here and adding a matching
        /// write in ExtractUrlTextRequestSerializeHandler.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ExtractUrlTextRequestPropInit(global::System.Text.Json.Serialization.JsonSerializerContext context)
        {
            // ctx is only used to reach the shared type metadata; the descriptors themselves are
            // built from the options below.
            var ctx = (global::SelmeRex.Protocol.HostJsonContext)context;
            // Every descriptor is created against these options, so the naming policy, ignore
            // rules and number handling configured on the context apply to all of them.
            global::System.Text.Json.JsonSerializerOptions options = context.Options;
            // The length must equal the number of descriptors filled below: indexes 0 to 18 are
            // each assigned exactly once, and a slot left unfilled would stay null.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[19];

            // Url is descriptor 0 and is also the first member the serialize handler writes.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            // Each descriptor marks a public, non-virtual property declared on
            // ExtractUrlTextRequest. Converter null means the converter comes from
            // PropertyTypeInfo, and the default IgnoreCondition and NumberHandling leave those
            // choices to the options. PropertyName carries the CLR name, and JsonPropertyName null
            // means no attribute override, so the options' naming policy decides the JSON key.
            // Getter and setter are static lambdas that cast the boxed object to
            // ExtractUrlTextRequest and touch the property directly.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).Url,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).Url = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "Url",
            JsonPropertyName = null
        };
            // CreatePropertyInfo combines the values above with the shared options into the
            // descriptor stored at index 0; the same step repeats for every later index.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            // For string members, the ! on the setter value only silences nullable warnings, so a
            // JSON null is still stored as null in the property.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyServer,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyServer = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyServer",
            JsonPropertyName = null
        };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUserName,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUserName = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyUserName",
            JsonPropertyName = null
        };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyPassword,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyPassword = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyPassword",
            JsonPropertyName = null
        };
            // ProxyPassword takes the same path as the other strings, and nothing in this file
            // treats it differently when reading or writing.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyDomain,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyDomain = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyDomain",
            JsonPropertyName = null
        };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info4);

            // For the three proxy flags and the two later boolean members, the ! on the setter has
            // no effect because bool is a non-nullable value type, and the built-in Boolean
            // metadata expects JSON true or false.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Boolean,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUseSystemSettings,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUseSystemSettings = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyUseSystemSettings",
            JsonPropertyName = null
        };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info5);

            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Boolean,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUseDefaultCredentials,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUseDefaultCredentials = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyUseDefaultCredentials",
            JsonPropertyName = null
        };
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info6);

            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Boolean,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUseNetworkCredentials,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ProxyUseNetworkCredentials = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ProxyUseNetworkCredentials",
            JsonPropertyName = null
        };
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info7);

            // The int descriptors read JSON numbers through ctx.Int32. With default number
            // handling, a quoted value such as "30" is read only if the options allow reading
            // numbers from strings, and a value outside the int range, such as 3000000000, fails
            // to read.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Int32,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).MaxDownloadSize,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).MaxDownloadSize = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "MaxDownloadSize",
            JsonPropertyName = null
        };
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info8);

            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Int32,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TimeOutFileDownload,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TimeOutFileDownload = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "TimeOutFileDownload",
            JsonPropertyName = null
        };
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info9);

            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Int32,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TimeOut,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TimeOut = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "TimeOut",
            JsonPropertyName = null
        };
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info10);

            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Int32,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TimeOutPageDownload,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TimeOutPageDownload = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "TimeOutPageDownload",
            JsonPropertyName = null
        };
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info11);

            var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).UserAgent,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).UserAgent = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "UserAgent",
            JsonPropertyName = null
        };
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info12);

            var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).Referer,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).Referer = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "Referer",
            JsonPropertyName = null
        };
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info13);

            var info14 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Boolean,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).IgnoreTlsErrors,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).IgnoreTlsErrors = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "IgnoreTlsErrors",
            JsonPropertyName = null
        };
            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info14);

            var info15 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Boolean,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).AllowAutoRedirect,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).AllowAutoRedirect = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "AllowAutoRedirect",
            JsonPropertyName = null
        };
            properties[15] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info15);

            var info16 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.String,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).DownloadDirectory,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).DownloadDirectory = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "DownloadDirectory",
            JsonPropertyName = null
        };
            properties[16] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info16);

            // ExpectedContentType is the only nullable value-type member. Its metadata,
            // NullableHostContentType, lets a JSON null leave the property null instead of
            // failing.
            var info17 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::SelmeRex.Protocol.HostContentType?>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.NullableHostContentType,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ExpectedContentType,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).ExpectedContentType = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ExpectedContentType",
            JsonPropertyName = null
        };
            properties[17] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::SelmeRex.Protocol.HostContentType?>(options, info17);

            var info18 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>()
            {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::SelmeRex.Protocol.ExtractUrlTextRequest),
            PropertyTypeInfo = ctx.Int32,
            Converter = null,
            Getter = static obj => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TextLengthLimit,
            Setter = static (obj, value) => ((global::SelmeRex.Protocol.ExtractUrlTextRequest)obj).TextLengthLimit = value!,

            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "TextLengthLimit",
            JsonPropertyName = null
        };
            // TextLengthLimit fills the last slot, index 18, so every one of the 19 entries is
            // set.
            properties[18] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info18);

            // Slots 0 to 18 match the write order in ExtractUrlTextRequestSerializeHandler, so
            // output built from either the descriptors or the handler lists the members in the
            // same order.
            return properties;
        }

        /// <summary>
        /// Writes one request as a JSON object without consulting per-property metadata. Member
        /// names come from the PropName_ fields, and values are read directly from the properties.
        /// Nothing here checks ignore conditions, so all 19 members are emitted every time,
        /// including strings that are null.
        /// </summary>
        private static void ExtractUrlTextRequestSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::SelmeRex.Protocol.ExtractUrlTextRequest? value)
        {
            // A null request becomes the single JSON literal null, and no object is started.
            if (value == null)
            {
                writer.WriteNullValue();
                // Returning here keeps WriteStartObject from running for a null request, which
                // would otherwise leave an unmatched object.
                return;
            }

            // From here on, every write must run before WriteEndObject. An exception thrown midway
            // leaves the writer inside an unfinished object.
            writer.WriteStartObject();

            // WriteString with a null string writes the member with a null value rather than
            // omitting it. For example, a request whose Url is null still has the Url member in
            // the output, set to null.
            writer.WriteString(PropName_url, value.Url);
            writer.WriteString(PropName_proxyServer, value.ProxyServer);
            writer.WriteString(PropName_proxyUserName, value.ProxyUserName);
            writer.WriteString(PropName_proxyPassword, value.ProxyPassword);
            writer.WriteString(PropName_proxyDomain, value.ProxyDomain);
            // Booleans are written as the JSON literals true or false, never as strings.
            writer.WriteBoolean(PropName_proxyUseSystemSettings, value.ProxyUseSystemSettings);
            writer.WriteBoolean(PropName_proxyUseDefaultCredentials, value.ProxyUseDefaultCredentials);
            writer.WriteBoolean(PropName_proxyUseNetworkCredentials, value.ProxyUseNetworkCredentials);
            // The four int members are written as plain JSON numbers. For example, a TimeOut of 30
            // is written as 30, not "30", whatever number handling the options specify.
            writer.WriteNumber(PropName_maxDownloadSize, value.MaxDownloadSize);
            writer.WriteNumber(PropName_timeOutFileDownload, value.TimeOutFileDownload);
            writer.WriteNumber(PropName_timeOut, value.TimeOut);
            writer.WriteNumber(PropName_timeOutPageDownload, value.TimeOutPageDownload);
            // UserAgent and Referer follow the same null rule as the other strings: a null value
            // is written as a null member.
            writer.WriteString(PropName_userAgent, value.UserAgent);
            writer.WriteString(PropName_referer, value.Referer);
            writer.WriteBoolean(PropName_ignoreTlsErrors, value.IgnoreTlsErrors);
            writer.WriteBoolean(PropName_allowAutoRedirect, value.AllowAutoRedirect);
            writer.WriteString(PropName_downloadDirectory, value.DownloadDirectory);
            // The name is written first, and the value is then handed to the serializer because no
            // single writer call covers a nullable enum. A null ExpectedContentType produces a
            // null value after the name.
            writer.WritePropertyName(PropName_expectedContentType);
            // This call takes its metadata from HostJsonContext.Default rather than from the
            // instance running this handler, so converters registered on another instance's
            // options do not change how this member is written.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.ExpectedContentType, global::SelmeRex.Protocol.HostJsonContext.Default.NullableHostContentType);
            writer.WriteNumber(PropName_textLengthLimit, value.TextLengthLimit);

            // Closes the object opened by WriteStartObject; start and end must stay paired for the
            // writer to produce valid JSON.
            writer.WriteEndObject();
        }

        /// <summary>Gets the JsonTypeInfo for <see cref="long"/>.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long> Int64
        {
            // Metadata for long is created on the first read and kept in _Int64, and later reads
            // return that same instance. There is no lock, so two threads reading at the same time
            // may each build one, and the later assignment is the one kept.
            get
            {
                if (_Int64 == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter? customConverter;
                    // Count is checked first, so the custom converter lookup runs only when the
                    // options hold any converters at all. If a converter for long is found, it
                    // takes precedence over the built-in one.
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(long))) != null)
                    {
                        // The registered converter is wrapped as value metadata, so it alone
                        // decides how long values are read and written.
                        _Int64 = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<long>(Options, customConverter);
                    }
                    else
                    {
                        // Without a registered converter, the built-in Int64Converter is used,
                        // which reads and writes JSON numbers.
                        _Int64 = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<long>(Options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.Int64Converter);
                    }
                }

                // Reaching this line always returns a non-null instance, because one of the two
                // branches above assigned _Int64 whenever it was null.
                return _Int64;
            }
        }

        /// <summary>Gets the JsonTypeInfo for <see cref="string"/> arrays.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string[]> StringArray
        {
            // Follows the same create-once pattern as Int64, using the _StringArray backing field.
            get
            {
                if (_StringArray == null)
                {
                    global::System.Text.Json.Serialization.JsonConverter? customConverter;
                    // A converter registered for string[] as a whole replaces the collection
                    // description below entirely, including the direct write routine.
                    if (Options.Converters.Count > 0 && (customConverter = GetRuntimeProvidedCustomConverter(typeof(string[]))) != null)
                    {
                        _StringArray = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<string[]>(Options, customConverter);
                    }
                    else
                    {
                        // Without a registered converter, the array is described as a collection
                        // whose elements use the context's String metadata, so reading the String
                        // property here can itself trigger that property's first-time setup.
                        // StringArraySerializeHandler is supplied as the direct write routine.
                        var info = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<string[]>()
                        {
                            // ObjectCreator and KeyInfo are null because an array is not created
                            // through a constructor delegate and has no keys. Strict number
                            // handling turns off any string-to-number relaxation for this
                            // collection.
                            ObjectCreator = null,
                            KeyInfo = null,
                            ElementInfo = String,
                            NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.Strict,
                            SerializeHandler = StringArraySerializeHandler
                        };
                        // CreateArrayInfo takes the element type, string, as its type argument,
                        // not the array type.
                        _StringArray = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateArrayInfo<string>(Options, info);
                    }
                }

                // As with Int64, a non-null instance is always returned, and repeated reads return
                // the same cached object.
                return _StringArray;
            }
        }

        /// <summary>
        /// Writes a string array as a JSON array, and a null array as the JSON literal null.
        /// Elements are written in index order: for example, { "a", null, "b" } becomes
        /// ["a",null,"b"], and an empty array becomes [].
        /// </summary>
        private static void StringArraySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, string?[]? value)
        {
            if (value == null)
            {
                // A null array writes only null, so no array is started and none needs closing.
                writer.WriteNullValue();
            }
            else
            {
                writer.WriteStartArray();
                // The loop runs over value.Length, so every element is written exactly once and an
                // empty array skips straight to WriteEndArray.
                for (int i = 0; i < value.Length; i++)
                {
                    // WriteStringValue writes JSON null for a null element, so the output array
                    // keeps the same length and positions as the input.
                    writer.WriteStringValue(value[i]);
                }
                // Closes the array started above; it must pair with WriteStartArray for the output
                // to stay valid JSON.
                writer.WriteEndArray();
            }
        }
    }
}

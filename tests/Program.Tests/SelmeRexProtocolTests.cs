/*
 * Checks the generated HostJsonContext for the host protocol. For each listed type it looks up the
 * JsonTypeInfo property with the same name and round-trips values: a fully filled and a sparsely
 * filled instance, or, for enums, the last declared value. It compares the values read back, the
 * re-serialised text, the camelCase member names and the output of a second context built from
 * options. A hand-written response checks how nested objects, numeric enums, a 64-bit count and
 * zoned dates are read. Reflection helpers build the instances and compare them member by member,
 * recursing into types of the SelmeRex.Protocol namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using SelmeRex.Protocol;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The committed HostJsonContext (protocol 5, generator off): every listed type written and read back.
    /// </summary>
    public class SelmeRexProtocolTests
    {
        /// <summary>
        /// Each type is wrapped in a one-element object array, as MemberData needs. Its simple name
        /// must also match a property of HostJsonContext, because the test fetches the type info by
        /// that name.
        /// </summary>
        public static IEnumerable<object[]> ListedTypes() => new[]
        {
            typeof(CommandRequest), typeof(CommandResponse), typeof(HostRequest), typeof(HttpRequestRequest),
            typeof(HttpRequestResponse), typeof(ExtractFileTextRequest), typeof(ExtractFileTextResponse),
            typeof(ExtractUrlTextRequest), typeof(ExtractUrlTextResponse), typeof(LicenseActivationRequest),
            typeof(LicenseVerificationRequest), typeof(LicenseValidationResponse), typeof(LicenseStatusResponse),
            typeof(ClearLicenseResponse), typeof(SearchEngineDefinitionsRequest), typeof(SearchEngineDefinitionsResponse),
            typeof(HostError), typeof(HostContentType), typeof(HttpRequestResultKind), typeof(HelloResponse),
            typeof(PingResponse), typeof(StatusResponse), typeof(TaskResult), typeof(ShutdownResponse)
        }.Select(t => new object[] { t });

        [Theory]
        [MemberData(nameof(ListedTypes))]
        public void EveryListedTypeIsWrittenAndReadBack(Type type)
        {
            HostJsonContext context = HostJsonContext.Default;
            // If no property has the type's name, GetProperty returns null and the GetValue call
            // throws, so adding a protocol type here requires its generated property.
            JsonTypeInfo info = (JsonTypeInfo)typeof(HostJsonContext).GetProperty(type.Name).GetValue(context);
            // Both lookups must return the very instance cached on the context; the nullable enum
            // check runs on every case, whatever the type.
            Assert.Same(info, context.GetTypeInfo(type));
            Assert.Same(context.NullableHostContentType, context.Options.GetTypeInfo(typeof(HostContentType?)));

            // all members set, then (objects) all that may be null left null
            var values = type.IsEnum ? new[] { Enum.GetValues(type).GetValue(Enum.GetValues(type).Length - 1) } : new[] { Fill(type), Sparse(type) };
            foreach (object value in values)
            {
                string json = JsonSerializer.Serialize(value, info);
                object back = JsonSerializer.Deserialize(json, info);
                AssertSameValues(value, back, type.Name);
                // Writing the read-back object must give identical text, so reading keeps
                // everything the writer emits, escaping included.
                Assert.Equal(json, JsonSerializer.Serialize(back, info));
                AssertCamelCase(JsonDocument.Parse(json).RootElement, type);

                // the metadata path (another context, same contract) writes the same members as the fast path
                var metadataContext = new HostJsonContext(new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, IgnoreReadOnlyProperties = true });
                // JsonNode.DeepEquals ignores member order, so only names and values must agree;
                // the options give camelCase names and skip read-only properties.
                Assert.True(JsonNode.DeepEquals(JsonNode.Parse(json), JsonNode.Parse(JsonSerializer.Serialize(value, metadataContext.GetTypeInfo(type)))));
            }
        }

        [Fact]
        public void CommandResponseIsReadFromHandWrittenJson()
        {
            // Enums appear as numbers here (resultKind 2, contentType 3), and bytesReceived is
            // above the int range. The assertions therefore also cover reading numeric enums and a
            // long value.
            const string json = @"{
  ""protocolVersion"": 5, ""requestId"": ""r-7"", ""command"": ""verifyLicense"", ""success"": false,
  ""error"": { ""code"": ""E42"", ""message"": ""refused"", ""detail"": null },
  ""hello"": { ""hostName"": ""H"", ""osDescription"": ""Linux"", ""supportedCommands"": [""ping"", ""status""] },
  ""ping"": null,
  ""httpRequest"": { ""resultKind"": 2, ""contentType"": 3, ""downloadedFilePath"": ""/tmp/a.doc"", ""bytesReceived"": 6000000000 },
  ""extractUrlText"": { ""finalUrl"": ""https://x.org/"", ""contentType"": null, ""statusCode"": 404 },
  ""license"": { ""licenseStatus"": ""Expired"", ""remainingActivations"": 2, ""expires"": ""2025-12-31T23:59:00Z"", ""hasTicket"": true },
  ""licenseStatus"": { ""lastServerValidationUtc"": ""2025-01-02T03:04:05+01:00"", ""ticketVersion"": 3 },
  ""searchEngineDefinitions"": { ""configurationJson"": ""{}"", ""fetchedAtUtc"": ""2025-06-01T00:00:00+00:00"" }
}";
            CommandResponse r = JsonSerializer.Deserialize(json, HostJsonContext.Default.CommandResponse);

            Assert.Equal((5, "r-7", "verifyLicense", false), (r.ProtocolVersion, r.RequestId, r.Command, r.Success));
            Assert.Equal(("E42", "refused", null), (r.Error.Code, r.Error.Message, r.Error.Detail));
            // The hello object has no protocolVersion, yet 5 is expected, so HelloResponse must
            // supply that value itself when the member is absent.
            Assert.Equal(("H", "Linux", 5), (r.Hello.HostName, r.Hello.OSDescription, r.Hello.ProtocolVersion));
            Assert.Equal(new[] { "ping", "status" }, r.Hello.SupportedCommands);
            Assert.Null(r.Ping);
            // status is absent from the JSON, not written as null, and must still read as null.
            Assert.Null(r.Status);
            Assert.Equal((HttpRequestResultKind.DownloadedFile, HostContentType.MSWord, 6000000000L), (r.HttpRequest.ResultKind, r.HttpRequest.ContentType, r.HttpRequest.BytesReceived));
            Assert.Equal(("https://x.org/", null, 404), (r.ExtractUrlText.FinalUrl, r.ExtractUrlText.ContentType, r.ExtractUrlText.StatusCode));
            Assert.Equal(("Expired", 2, true), (r.License.LicenseStatus, r.License.RemainingActivations, r.License.HasTicket));
            Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 0, DateTimeKind.Utc), r.License.Expires);
            // DateTime equality compares ticks only and ignores Kind, so Kind is asserted
            // separately.
            Assert.Equal(DateTimeKind.Utc, r.License.Expires.Value.Kind);
            Assert.Equal(new DateTimeOffset(2025, 1, 2, 3, 4, 5, TimeSpan.FromHours(1)), r.LicenseStatus.LastServerValidationUtc);
            Assert.Equal(3, r.LicenseStatus.TicketVersion);
            Assert.Equal(new DateTimeOffset(2025, 6, 1, 0, 0, 0, TimeSpan.Zero), r.SearchEngineDefinitions.FetchedAtUtc);
            Assert.Null(r.ClearLicense);
        }

        // every member set to a value other than its default; nested objects filled as well
        private static object Fill(Type type)
        {
            // Every class reached, nested ones included, needs a public parameterless constructor.
            // i counts properties so each one gets its own value: the third property gets -1003 if
            // it is an int, or 5,000,000,003 if it is a long, which is above the int range.
            object o = Activator.CreateInstance(type);
            int i = 0;
            foreach (var p in type.GetProperties())
            {
                i++;
                Type u = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Strings carry an accent, a slash and quotes to exercise escaping. Dates fall on
                // a leap day with i ticks added, which tests sub-second precision. For enums, an
                // index of 0 becomes 1: with four members, i = 4 gives index 1 and i = 6 gives
                // index 2. Any other type is filled recursively as a nested object.
                object v = u == typeof(string) ? $"{p.Name} é/\"{i}\""
                    : u == typeof(bool) ? true
                    : u == typeof(int) ? -1000 - i
                    : u == typeof(long) ? 5_000_000_000L + i
                    : u == typeof(string[]) ? new[] { "a" + i, "", "c" }
                    : u == typeof(DateTime) ? new DateTime(2024, 2, 29, 13, 14, 15, DateTimeKind.Utc).AddTicks(i)
                    : u == typeof(DateTimeOffset) ? new DateTimeOffset(2024, 2, 29, 13, 14, 15, TimeSpan.FromHours(-3)).AddTicks(i)
                    : u.IsEnum ? Enum.GetValues(u).GetValue(i % Enum.GetValues(u).Length == 0 ? 1 : i % Enum.GetValues(u).Length)
                    : Fill(u);
                p.SetValue(o, v);
            }
            return o;
        }

        // every member that may hold null set to null, the others left as constructed
        private static object Sparse(Type type)
        {
            // Reference types, strings and arrays included, and Nullable<T> members are set to
            // null. Plain value types such as int or bool keep their constructed values.
            object o = Activator.CreateInstance(type);
            foreach (var p in type.GetProperties().Where(p => !p.PropertyType.IsValueType || Nullable.GetUnderlyingType(p.PropertyType) != null))
            {
                p.SetValue(o, null);
            }
            return o;
        }

        /// <summary>
        /// Recurses only into non-enum types of SelmeRex.Protocol and builds a dotted path, such as
        /// CommandResponse.Error.Code, for the failure message. Everything else goes to
        /// Assert.Equal.
        /// </summary>
        private static void AssertSameValues(object expected, object actual, string path)
        {
            if (expected == null || actual == null)
            {
                Assert.True(expected == null && actual == null, path);
            }
            else if (expected.GetType().Namespace == "SelmeRex.Protocol" && !expected.GetType().IsEnum)
            {
                foreach (var p in expected.GetType().GetProperties())
                {
                    AssertSameValues(p.GetValue(expected), p.GetValue(actual), path + "." + p.Name);
                }
            }
            else
            {
                Assert.Equal(expected, actual);
                // Equality ignores DateTime.Kind and DateTimeOffset.Offset, so both are checked
                // explicitly.
                if (expected is DateTime d) Assert.Equal(d.Kind, ((DateTime)actual).Kind);
                if (expected is DateTimeOffset o) Assert.Equal(o.Offset, ((DateTimeOffset)actual).Offset);
            }
        }

        // names in camelCase: exactly the type's members, converted by the naming policy, at every level
        private static void AssertCamelCase(JsonElement element, Type type)
        {
            // Non-object values, such as arrays, strings, numbers and null, end the recursion.
            if (element.ValueKind != JsonValueKind.Object) return;
            var props = type.GetProperties().ToDictionary(p => JsonNamingPolicy.CamelCase.ConvertName(p.Name));
            // The member set must match the camelCased property names exactly. A sparse instance
            // therefore passes only if null members are still written out.
            Assert.Equal(props.Keys.OrderBy(k => k), element.EnumerateObject().Select(e => e.Name).OrderBy(k => k));
            foreach (var e in element.EnumerateObject())
            {
                Assert.True(char.IsLower(e.Name[0]), e.Name);
                // The declared property type drives the next level, so a nested object is checked
                // against its own properties.
                AssertCamelCase(e.Value, props[e.Name].PropertyType);
            }
        }
    }
}

/*
 * Builds two protocol-5 command requests and prints their JSON, reads a fixed failure response
 * into a CommandResponse and prints its fields, then round-trips a response from the older
 * CoreHost assembly. The extern alias lets the SelmeRex.Protocol types of both assemblies be used
 * side by side, with Old naming the older one. Every serialize and deserialize call passes a
 * JsonTypeInfo from a HostJsonContext, so each type is handled by its own context's metadata.
 */
extern alias CoreHost;

using System.Text.Json;
using SelmeRex.Protocol;
using Old = CoreHost::SelmeRex.Protocol;

// Protocol 5: SelmeRex.Protocol, serialized with the committed HostJsonContext (generator off).
var context = HostJsonContext.Default;

// Each request names its operation in Command and fills only the matching payload property,
// leaving the other payloads unset.
var extract = new CommandRequest
{
    RequestId = "req-1",
    Command = "extractUrlText",
    ExtractUrlText = new ExtractUrlTextRequest { Url = "https://example.org/page.html", ExpectedContentType = HostContentType.TextHtml }
};
var activate = new CommandRequest
{
    RequestId = "req-2",
    Command = "activateLicense",
    ActivateLicense = new LicenseActivationRequest { SerialKey = "ABCD-1234", InstallId = 42, ServerUrls = ["https://license.example.org"], Language = "pt" }
};
Console.WriteLine("CommandRequest (extractUrlText):");
Console.WriteLine(JsonSerializer.Serialize(extract, context.CommandRequest));
Console.WriteLine("CommandRequest (activateLicense):");
Console.WriteLine(JsonSerializer.Serialize(activate, context.CommandRequest));

// Failure is reported at two levels: success false with an error object at the top, and success
// false with statusCode 504 in the payload, which still carries the five bytes of partial content.
string responseJson = """
    {"protocolVersion":5,"requestId":"req-1","command":"extractUrlText","success":false,
     "error":{"code":"timeout","message":"The page did not answer in time.","detail":null},
     "extractUrlText":{"success":false,"finalUrl":"https://example.org/page.html","content":"Hello","statusCode":504,
                       "contentType":0,"bytesReceived":5,"elapsedMs":30000,"error":null}}
    """;
CommandResponse response = JsonSerializer.Deserialize(responseJson, context.CommandResponse)!;
Console.WriteLine("CommandResponse read back:");
Console.WriteLine($"  requestId={response.RequestId} command={response.Command} success={response.Success}");
Console.WriteLine($"  error={response.Error?.Code}: {response.Error?.Message}");
Console.WriteLine($"  extractUrlText: finalUrl={response.ExtractUrlText?.FinalUrl} statusCode={response.ExtractUrlText?.StatusCode} contentType={response.ExtractUrlText?.ContentType} content={response.ExtractUrlText?.Content} elapsedMs={response.ExtractUrlText?.ElapsedMs}");

// The older CoreHost variant: its own HostJsonContext, made by the source generator at build.
var oldContext = Old.HostJsonContext.Default;
string oldJson = JsonSerializer.Serialize(new Old.ExtractUrlTextResponse { Success = true, Text = "Hello", ElapsedMs = 12 }, oldContext.ExtractUrlTextResponse);
Console.WriteLine("CoreHost ExtractUrlTextResponse:");
Console.WriteLine(oldJson);
var oldBack = JsonSerializer.Deserialize(oldJson, oldContext.ExtractUrlTextResponse)!;
Console.WriteLine($"  read back: success={oldBack.Success} text={oldBack.Text} elapsedMs={oldBack.ElapsedMs}");

/*
 * Uploads documents of several formats to api/analysis/upload and checks the extracted text. A
 * two-column PDF with hyphenated lines must come back as one joined paragraph, an empty upload
 * must fail, and FileTextExtractor must accept a custom extractor for a new extension.
 * MakeDocument builds each format in memory with the same two sentences, putting markup inside the
 * first one, so every format must yield exactly the two sentences on two lines. Upload starts a
 * host per call and buffers the response before that host is disposed.
 */
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.AspNetCore.TestHost;
using Pelteria.DocumentParser;
using PageSize = UglyToad.PdfPig.Content.PageSize;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Being in the "Program" collection makes xUnit run these tests one after another with the
    /// other classes in that collection, not in parallel.
    /// </summary>
    [Collection("Program")]
    public class DocumentParserTests
    {
        /// <summary>
        /// The accented Portuguese letters exercise each format's handling of non-ASCII characters.
        /// </summary>
        private const string First = "Plágio acadêmico é grave.";
        private const string Second = "Cada fonte deve ser citada.";

        [Theory]
        [InlineData(".docx")]
        [InlineData(".odt")]
        [InlineData(".rtf")]
        [InlineData(".html")]
        public async Task Upload_ReturnsTheParagraphsOfTheDocument(string extension)
        {
            var response = await Upload(extension, MakeDocument(extension));

            Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
            // Line endings are normalised to \n first, so the check holds whatever newline the
            // extractor writes.
            Assert.Equal(First + "\n" + Second, (await response.Content.ReadAsStringAsync()).ReplaceLineEndings("\n"));
        }

        [Fact]
        public async Task Upload_Pdf_JoinsLinesAndWordsBrokenByTheLayoutAndColumns()
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(PageSize.A4);
            // two columns: the paragraph goes on at the top of the right one
            string[] lines = { "The committee reviewed the docu-", "ments that were submitted by the stu-", "dents during the last academic",
                "semester and found several passages", "copied from published sources with-", "out any proper citation." };
            for (int i = 0; i < lines.Length; i++)
            {
                page.AddText(lines[i], 12, new PdfPoint(i < 3 ? 60 : 320, 750 - i % 3 * 15), font);
            }

            var response = await Upload(".pdf", builder.Build());

            Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
            // Lines ending in a hyphen are joined without it, "docu-" plus "ments" giving
            // "documents", and other line breaks become single spaces across both columns.
            Assert.Equal("The committee reviewed the documents that were submitted by the students during the last academic semester and found several passages copied from published sources without any proper citation.",
                await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Upload_RefusesAnEmptyFile()
        {
            HttpResponseMessage response = null;
            // Record.ExceptionAsync captures a thrown exception instead of failing the test, and
            // response stays null when the call throws.
            var exception = await Record.ExceptionAsync(async () => response = await Upload(".txt", Array.Empty<byte>()));

            // the controller throws WebException("Failed"): the test server hands it on, a real server answers 500
            Assert.True(exception is System.Net.WebException || response?.IsSuccessStatusCode == false, exception?.ToString() ?? response?.StatusCode.ToString());
        }

        [Fact]
        public void ApplyCustomTextExtractors_OverridesTheExtractorOfAnExtension()
        {
            // A random file name with an extension that has no extractor of its own.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xyz");
            File.WriteAllText(path, "<p>a &amp; b</p>");

            // an unknown extension is read as text
            Assert.Equal("<p>a &amp; b</p>", FileTextExtractor.Default.ExtractText(path));
            // The extension is mapped without its dot to the html extractor, after which the same
            // file loses its tags and has its entity decoded.
            TextExtractorSettingsLoader.ApplyCustomTextExtractors(new Dictionary<string, string> { ["xyz"] = "html" });
            Assert.Equal("a & b", FileTextExtractor.Default.ExtractText(path));
            // Mapping to an extractor name that does not exist throws ArgumentException.
            Assert.Throws<ArgumentException>(() => TextExtractorSettingsLoader.ApplyCustomTextExtractors(new Dictionary<string, string> { [".xyz"] = "nothing" }));
            // The file is deleted only when every assertion above has passed.
            File.Delete(path);
        }

        private static async Task<HttpResponseMessage> Upload(string extension, byte[] content)
        {
            // Each upload gets its own host, disposed when the method returns.
            using var host = ApiHost.Start();
            var form = new MultipartFormDataContent { { new ByteArrayContent(content), "file", Guid.NewGuid().ToString("N") + extension } };
            var response = await host.GetTestClient().PostAsync("api/analysis/upload", form);
            // The body is buffered before the host is disposed on return, so the caller can still
            // read it.
            await response.Content.LoadIntoBufferAsync();
            return response;
        }

        private static byte[] MakeDocument(string extension)
        {
            // The docx and odt cases write into this stream and reach stream.ToArray below, while
            // rtf and html return their bytes directly.
            var stream = new MemoryStream();
            switch (extension)
            {
                case ".docx":
                    // The package is fully written to the stream only when the document is
                    // disposed, which happens before ToArray.
                    using (var docx = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                    {
                        docx.AddMainDocumentPart().Document = new Document(new Body(
                            new Paragraph(new Run(new Text("Plágio ") { Space = SpaceProcessingModeValues.Preserve }), new Run(new Text("acadêmico é grave.")),
                                // a text box in the paragraph: its own paragraph is a line of its own
                                new Run(new Picture(new DocumentFormat.OpenXml.Vml.Shape(new DocumentFormat.OpenXml.Vml.TextBox(new TextBoxContent(new Paragraph(new Run(new Text(Second)))))))))));
                    }
                    break;
                case ".odt":
                    // leaveOpen true keeps the memory stream usable after the archive is disposed
                    // and its directory written.
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    using (var writer = new StreamWriter(zip.CreateEntry("content.xml").Open()))
                    {
                        // The heading wraps part of the first sentence in a span and uses a text:s
                        // space element. The second paragraph ends with a note whose inner
                        // paragraph must not appear in the extracted text.
                        writer.Write("<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\">"
                            + "<office:body><office:text><text:h>Plágio <text:span>acadêmico</text:span><text:s/>é grave.</text:h>"
                            + "<text:p>" + Second + "<text:note><text:note-body><text:p>a note</text:p></text:note-body></text:note></text:p></office:text></office:body></office:document-content>");
                    }
                    break;
                case ".rtf":
                    // ASCII RTF where the accented letters are \' hex escapes in code page 1252
                    // and \b ... \b0 sets part of the sentence in bold.
                    return Encoding.ASCII.GetBytes(@"{\rtf1\ansi\ansicpg1252{\fonttbl{\f0 Arial;}}\f0 Pl\'e1gio \b acad\'eamico\b0  \'e9 grave.\par " + Second + @"\par}");
                case ".html":
                    // The style block in the head, the entity and the line break inside the first
                    // paragraph must all be gone from the extracted text.
                    return Encoding.UTF8.GetBytes("<html><head><style>p { }</style></head><body>\n<p>Plágio acadêmico &eacute;\n grave.</p><p>" + Second + "</p></body></html>");
            }
            return stream.ToArray();
        }
    }
}

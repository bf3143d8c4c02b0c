/*
 * Runs two TellaRix text tools on fixed strings. It mends a paragraph whose words were split by a
 * hyphen at line ends, using a Hunspell dictionary service, and lists passages of a source
 * document that reappear in a student text.
 */
using TellaRix.TextProcessing;

// De-hyphenate a paragraph broken across lines, as text extracted from a PDF comes.
var broken = "The committee reviewed the docu-\n" +
             "ments that were submitted by the stu-\n" +
             "dents during the last academic semester\n" +
             "and found several passages copied from the internet.";

var hunspell = new HunspellDictionaryService();
Console.WriteLine("Mended paragraph:");
Console.WriteLine(TextNormalization.FixBrokenText5(broken, hunspell));

// Find a passage of a document copied into a student's text.
var document = "Plagiarism detection compares a suspicious text with a collection of source documents " +
               "and reports the passages that appear in both of them.";
var studentText = "In my essay I wrote that plagiarism detection compares a suspicious text with a collection of source documents, which is true.";

Console.WriteLine();
foreach (var correlation in CorrelationExtractor.BuildCorrelationList(document, studentText, 5))
{
    // Start and end positions index into document and studentText respectively, and the range
    // operator treats each end as exclusive.
    Console.WriteLine($"Correlation found: \"{document[correlation.DocTextPosStart..correlation.DocTextPosEnd]}\" " +
                      $"stands in the text at {correlation.FoundTextPosStart}..{correlation.FoundTextPosEnd}: " +
                      $"\"{studentText[correlation.FoundTextPosStart..correlation.FoundTextPosEnd]}\"");
}

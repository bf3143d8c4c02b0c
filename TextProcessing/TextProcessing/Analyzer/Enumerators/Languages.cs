/*
 * Lists the three languages the text-processing code names.
 */
namespace TellaRix.TextProcessing.Analyzer.Enumerators
{
    public enum Languages
    {
        ptBR,
        enUS,
        esES
    }
}

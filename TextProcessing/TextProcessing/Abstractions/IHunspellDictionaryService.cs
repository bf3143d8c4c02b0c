/*
 * Declares a check of whether a word exists, optionally for a language.
 */
using TellaRix.TextProcessing.Analyzer.Enumerators;

namespace TextProcessing.Abstractions
{
    public interface IHunspellDictionaryService
    {
        bool CheckExists(string word, Languages? lang = null);
    }
}

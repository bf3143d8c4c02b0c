/*
 * Loads three Hunspell word lists (pt_BR, en_US and es) from a CorporaFiles folder under the
 * application base directory once, at construction, and answers whether a word is in them.
 * CheckExists picks one list by language or, with no language, accepts a word found in any list;
 * the Check methods query a single list directly.
 */
using System;
using System.IO;

using TextProcessing.Abstractions;
using WeCantSpell.Hunspell;
using TellaRix.TextProcessing.Analyzer.Enumerators;

namespace TellaRix.TextProcessing;

public class HunspellDictionaryService : IHunspellDictionaryService
{

    private readonly WordList dictionaryBR;
    private readonly WordList dictionaryEN;
    private readonly WordList dictionaryES;

    public HunspellDictionaryService()
    {
        var pathBR = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CorporaFiles", "pt_BR.dic");
        var pathEN = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CorporaFiles", "en_US.dic");
        var pathES = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CorporaFiles", "es.dic");

        // Only the .dic path is passed; the library looks for the matching affix file beside it,
        // and a missing file makes construction fail.
        dictionaryBR = WordList.CreateFromFiles(pathBR);
        dictionaryEN = WordList.CreateFromFiles(pathEN);
        dictionaryES = WordList.CreateFromFiles(pathES);
    }

    public bool CheckExists(string word, Languages? lang = null)
    {
        if (lang == null)
        {
            // Short-circuits in order Portuguese, Spanish, English, stopping at the first list
            // that accepts the word.
            return dictionaryBR.Check(word) || dictionaryES.Check(word) || dictionaryEN.Check(word);
        }
        else if (lang == Languages.ptBR)
        {
            return dictionaryBR.Check(word);
        }
        else if (lang == Languages.enUS)
        {
            return dictionaryEN.Check(word);
        }
        else if (lang == Languages.esES)
        {
            return dictionaryES.Check(word);
        }
        else
        {
            // Any other Languages value yields false instead of an error.
            return false;
        }
    }

    /// <summary>
    /// Same result as CheckExists with Languages.ptBR, without the language dispatch.
    /// </summary>
    public bool CheckBR(string word)
    {
        return dictionaryBR.Check(word);
    }

    public bool CheckES(string word)
    {
        return dictionaryES.Check(word);

    }
    public bool CheckEN(string word)
    {
        return dictionaryEN.Check(word);
    }
}

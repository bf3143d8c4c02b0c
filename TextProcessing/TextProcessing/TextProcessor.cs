using System;
using System.Buffers;
using System.Text;
using System.Text.RegularExpressions;
using TellaRix.Util;
using System.Linq;
using System.Diagnostics;
using TellaRix.TextProcessing.Model;
using TellaRix.TextProcessing.Analyzer;
using TellaRix.TextProcessing.Analyzer.Enumerators;

namespace TellaRix.TextProcessing
{
    /// <summary>
    /// Static helpers that clean extracted text: line normalisation, Cyrillic-to-Latin conversion,
    /// markdown stripping and removal of academic citations.
    /// </summary>
    public static class TextProcessor
    {

        /// <summary> Edita o texto, removendo linhas em sequência sem informação, desde que
        /// o número de linhas em sequência sem informação seja maior que maxEmptyLinesAllowed
        /// O padrão remove a segunda linha em sequência sem informação antes do próximo texto.
        /// Sempre irá remover as linhas duplicadas entre uma informação e outra.
        /// forceGC = true força a coleta de lixo apenas nas situações de textos grandes. padrão = false
        /// 
        /// Carro-chefe da parte de formatada o texto. Usado no ProcessHtml.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string TextNormalizer(string text, int maxEmptyLinesAllowed = 2, bool forceGC = false)
        {
            // "\r\n" must be replaced before a lone "\r"; otherwise each Windows line end would
            // become two "\n" and count as an extra empty line.
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");

            if (forceGC)
            {
                GC.Collect();
                GC.WaitForFullGCComplete(5000);
            }

            StringBuilder sb = new StringBuilder();
            // Starting the counter at the limit drops every blank line before the first text line.
            int cntEmptyLines = maxEmptyLinesAllowed;
            string previousSentence = "";

            // Split keeps an empty part after a final "\n", so that part is treated as one more
            // blank line.
            string[] sentenceParts = text.Split('\n');
            foreach (string sentence in sentenceParts)
            {
                if (String.IsNullOrWhiteSpace(sentence))
                {
                    cntEmptyLines++;
                    // With the default of 2, the first two blank lines after a text line are kept
                    // and the third and later ones are dropped.
                    if (cntEmptyLines <= maxEmptyLinesAllowed)
                    {
                        sb.Append("\n");
                    }
                }
                else
                {
                    var s = sentence.Trim();
                    // The line is compared with the last kept line, not the previous raw line. A
                    // repeat is therefore dropped even when blank lines sit between the two
                    // copies, and a dropped repeat leaves the blank-line counter as it was.
                    if (!s.Equals(previousSentence))
                    {
                        sb.Append(s + "\n");
						previousSentence = s;
                        cntEmptyLines = 0;
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>Equivalente ao TextNormalizer,
        /// utilizando o TextUtils.IterateSplitParts ao invés do Split nativo
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string TextNormalizer2(string text, int maxEmptyLinesAllowed = 2)
        {
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");
            var sbOut = new StringBuilder(text.Length);
            int cntEmptyLines = maxEmptyLinesAllowed;
            string previousSentence = "";

            // IterateSplitParts passes an empty part for each pair of consecutive "\n", but none
            // after a trailing "\n".
            TextUtils.IterateSplitParts(text, (s) =>
            {
                if (string.IsNullOrWhiteSpace(s))
                {
                    if (++cntEmptyLines <= maxEmptyLinesAllowed)
                    {
                        sbOut.Append("\n");
                        return;
                    }
                }
                else
                {
                    var s2 = s.Trim();
                    if (!s2.Equals(previousSentence))
                    {
                        sbOut.Append(s2 + "\n");
                        previousSentence = s2;
                        cntEmptyLines = 0;
                    }
                }

            }, '\n');
            return sbOut.ToString();
        }


        /// <summary>
        /// Special for texts in portuguese or another languages that use numerals between common letters in the alphabet.
        /// This DOESN'T process RUSSIAN/GREEK/CHINESE texts, but processes texts in a blend of languages, that mixes
        /// people names in cyrillic, for example, within a latin text/
        ///
        /// Process a string by iterating character by character,
        /// replacing Cyrillic characters with their Latin equivalents
        /// based on their character decimal representation.
        /// Characters that are neither Cyrillic nor Latin are removed.
        /// 
        /// Ranges:
        /// Latin letters and numbers: 32 - 255 
        /// Cyrillic letter: 1040 - 1103 + 1104 - 1110 + 1116 - 1119 + 1168 - 1169 + 1174 - 1175 
        ///                  -> (1025, 1105 deslocado para depois de A–Z, 1040–1103)
        /// </summary>
        /// <param name="text">The input string</param>
        /// <param name="chunkSize">Size of chunk for iterating. Smaller chunks = less memory usage</param>
        /// <param name="pool">You should instantiate a pool as new StringBuilder() in the parent where you loop the TextProcessor.ClearNonLatinCharsLowMem in all iterations</param>
        /// <returns></returns>
        public static string ClearNonLatinCharsLowMem(string text,
            int chunkSize = 4096,
            StringBuilder pool = null)
        {
            var sb = new StringBuilder();
            // Converts chunkSize characters at a time so each converted piece stays small; 10000
            // characters with the default give chunks of 4096, 4096 and 1808.
            for (int i = 0; i < text.Length; i += chunkSize)
            {
                int len = Math.Min(chunkSize, text.Length - i);
                // The same pool builder is handed to every chunk conversion.
                sb.Append(ClearNonLatinInvalidChars(text.Substring(i, len), pool));
            }
            return sb.ToString();
        }

        /// <summary> Processa uma string, iterando caracter por caracter,
        /// substituindo os caracteres em cirílico para os seus correspondentes em latin,
        /// com base na formação decimal de seus caracteres.
        /// Os caracteres que não são cirilicos e nao sao latin, são suprimidos da saída.
        /// 
        /// Intervalos: 
        /// letras e números latins: 32 - 255
        /// letra cirilica: 1040 - 1103 + 1104 - 1110 + 1116 - 1119 + 1168 - 1169 + 1174 - 1175
        ///    -> (1025, 1105 deslocado para depois de A–Z, 1040–1103)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ClearNonLatinInvalidChars(string str, StringBuilder sbPool = null)
        {
            return CyrillicToLatinConverter.Convert(str, sbPool);
        }



        /// <summary>
        /// Returns null for null input. Otherwise it strips headings, emphasis and link syntax,
        /// turns the listed quote marks and the ASCII apostrophe into '"', and trims the result.
        /// </summary>
        public static string RemoveMarkdownAndSpecialChars(string text)
        {
            if (text == null)
            {
                return null;
            }

            // Removendo títulos markdown (e.g., '## Introdução')
            text = Regex.Replace(text, @"^#+\s+", string.Empty, RegexOptions.Multiline);

            // Removendo negritos (e.g., '**bold**')
            text = Regex.Replace(text, @"\*\*([^*]+)\*\*", "$1");

            // Removendo itálicos (e.g., '*italic*')
            text = Regex.Replace(text, @"\*([^*]+)\*", "$1");
            // Must run before the single-underscore pattern, which on "__x__" would match only the
            // inner pair and leave "_x_". The star patterns above are ordered the same way for
            // "**x**".
            text = Regex.Replace(text, @"__([^_]+)__", "$1");
            text = Regex.Replace(text, @"_([^_]+)_", "$1");

            // Substituindo aspas especiais por aspas normais
            text = Regex.Replace(text, "[«»\"'„‚‛‟‹›]", "\"");

            
            // A link "[text](url)" keeps only its text.
            text = Regex.Replace(text, @"\[([^\]]+)\]\([^)]+\)", "$1");

            return text.Trim();
        }


        // Regex estática, pré-compilada uma única vez para todo o tempo de execução.
        // Isso evita recriação e aumenta forte performance ao processar grandes volumes.
        private static readonly Regex FormalCitationRegex = new Regex(
            @"\(" +                                                                // "(" abre o grupo de citação formal.
            @"[A-Z][A-Za-zÀ-ÖØ-öø-ÿ]+" +                                          // Primeiro sobrenome: inicia com maiúscula, aceita acentos e minúsculas em português (ex.: Silva, Gonçalves).
            @"(?:\s(?:et al\.|&|and)\s[A-Z][A-Za-zÀ-ÖØ-öø-ÿ]+)?" +                // Opcional: trecho de colaboração autoral ("Perdigão et al.", "Smith & Jones", "Adams and Brown").
            @"," +                                                                // Vírgula obrigatória separa autor(es) e ano.
            @"\s*" +                                                              // Espaços opcionais após a vírgula (ABNT frequentemente os possui).
            @"\d{4}[a-z]?" +                                                      // Ano da publicação: 4 dígitos (ex.: 2021), aceita sufixos acadêmicos (2012a, 2003c).
            @"(?:;\s*" +                                                          // Citações múltiplas são separadas por ponto-e-vírgula e espaço. Isso abre esse grupo.
            @"[A-Z][A-Za-zÀ-ÖØ-öø-ÿ]+" +                                          // Próximo autor principal na lista.
            @"(?:\s(?:et al\.|&|and)\s[A-Z][A-Za-zÀ-ÖØ-öø-ÿ]+)?" +                // Opcional: novamente, "et al."/"&"/"and" + próximo autor.
            @",\s*\d{4}[a-z]?" +                                                  // Novo ", ano" para este outro autor dentro da mesma citação.
            @")*" +                                                               // * — repete esse subgrupo (“; Autor(es), Ano”) zero ou mais vezes (para citações múltiplas).
            @"(?:,\s*p\.?\s*\d+)?" +                                              // Opcional: localizador de página ABNT. Aceita ", p. 16", ", p.16", etc.
            @"\)",                                                                // Fecha o parêntese que abriu na primeira linha da regex.
            RegexOptions.Compiled | RegexOptions.CultureInvariant                 // Compilado: usa rotina IL própria, evita overhead do interpretador. Invariant: evita surpresas de locale no regex.
        );

        /// <summary>
        /// Removes formal academic citations in the format:
        /// Silva, 2021a
        /// Perdigão et al., 2021a
        /// Pinto, 2020; Gonçalves, 2013
        /// Silva, 1999, p. 25
        /// 
        /// Obs.: This usage is not deterministic (and impossible without NLP to ensure) because a 
        /// citation in the middle of a text can ends at the point and then line-break. It's just a
        /// feature to try to remove academic citations in an artificial way.
        /// </summary>
        public static string RemoveFormalCitations(string input)
        {
            // Null and empty input come back unchanged. Only the parenthesised citation is removed
            // and the spaces around it stay, so "texto (Silva, 2021)." becomes "texto .". First
            // letters must be ASCII capitals and no IgnoreCase is set, so "(Álvares, 2020)" and
            // "(silva, 2020)" are kept.
            if (string.IsNullOrEmpty(input))
                return input;

            // Substitui todas as ocorrências detectadas pela regex por string vazia.
            // A regra central do regex garante que apenas citações válidas sejam removidas.
            return FormalCitationRegex.Replace(input, String.Empty);
        }
    }

}

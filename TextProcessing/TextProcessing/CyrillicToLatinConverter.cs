/*
 * Transliterates Cyrillic text to Latin by looking up each character in a fixed table and
 * appending its substitute, with one context rule for the two-letter substitute of ц. Characters
 * without an entry are copied unchanged. The caller can pass a StringBuilder to reuse instead of
 * allocating one per call.
 */
using System.Collections.Generic;
using System.Text;

namespace TellaRix.TextProcessing
{
    public class CyrillicToLatinConverter
    {
        /// <summary>
        /// Maps single characters to Latin strings of one or more letters. Several letters map to
        /// Latin look-alikes rather than sounds (н to h, р to p, с to c, у to y, х to x), backticks
        /// mark letters with no plain equivalent, and a few Latin keys such as s, j and i map to
        /// themselves. Keys are case-sensitive, so each case needs its own entry.
        /// </summary>
        static readonly Dictionary<char, string> Rules = new Dictionary<char, string>
        {
            {'а', "a"},
            {'А', "A"},
            {'б', "b"},
            {'Б', "B"},
            {'в', "v"},
            {'В', "V"},
            { 'г', "g" },
            {'Г', "G"},
            {'ѓ', "g`"},
            {'Ѓ', "G`"},
            {'ґ', "g`"},
            {'Ґ', "G`"},
            {'д', "d"},
            {'Д', "D"},
            {'е', "e"},
            {'Е', "E"},
            { 'ё', "yo" },
            {'Ё', "Yo"},
            { 'є', "ye" },
            {'Є', "Ye"},
            { 'ж', "zh" },
            {'Ж', "Zh"},
            { 'з', "z" },
            {'З', "Z"},
            { 's', "s" },
            {'S', "S"},
            { 'и', "i" },
            {'И', "I"},
            { 'й', "j" },
            {'Й', "J"},
            { 'j', "j" },
            {'J', "J"},
             {'i', "i" },
            {'I', "I"},
            { 'ї', "yi" },
            {'Ї', "Yi"},
            { 'к', "k" },
            {'К', "K"},
            { 'ќ', "k`" },
            {'Ќ', "K`"},
            { 'л', "l" },
            {'Л', "L"},
             { 'љ', "l`" },
            {'Љ', "L`"},
            {'м', "m"},
            {'М', "M"},
            {'н', "h"},
            {'Н', "H"},
            { 'њ', "n`" },
            {'Њ', "N`"},
            {'о', "o"},
            {'О', "O"},
            {'п', "p"},
            {'П', "P"},
            { 'р', "p" },
            {'Р', "P"},
            { 'с', "c" },
            {'С', "C"},
            { 'т', "t" },
            {'Т', "T"},
            {'у', "y"},
            {'У', "Y"},
            {'ў', "u`"},
            {'Ў', "U`"},
            { 'ф', "f" },
            {'Ф', "F"},
            { 'х', "x" },
            {'Х', "X"},
            { 'ц', "cz" },
            {'Ц', "Cz"},
            {'ч', "ch" },
            {'Ч', "Ch"},
            {'џ', "dh" },
            {'Џ', "Dh"},
            {'ш', "sh"},
            {'Ш', "Sh"},
            {'щ', "shh"},
            {'Щ', "Shh"},
            {'ъ', "``"},
            {'Ъ', "``"},
            { 'ы', "y`" },
            {'Ы', "Y`"},
            { 'ь', "`" },
            {'Ь', "`"},
            { 'э', "e`" },
            {'Э', "E`"},
            { 'ю', "yu" },
            {'Ю', "Yu"},
            { 'я', "ya" },
            {'Я', "Ya"},
            { '’', "'" },
            {'ѣ', "ye"},
            {'Ѣ', "Ye"},
            { 'ѳ', "fh" },
            {'Ѳ', "Fh"},
            { 'ѵ', "yh" },
            {'Ѵ', "Yh"},
            { 'ѫ', "o`" },
            {'Ѫ', "O`"},
            { '№', "#" },
            { 'і', "i" },
            { 'І', "I" },
            { 'ѕ', "s" },
            { 'Ѕ', "S" },
            { 'ԛ', "q" }
       };

        /// <summary>
        /// Метод конвертации кириллицы в латинницу
        /// </summary>
        /// <param name="source">строка в цирилице</param>
        /// <param name="sbPool">если нужно уменьшить кол-во маллочей - задать буфер для ответа</param>
        public static string Convert(string source, StringBuilder sbPool = null)
        {
            // Null and empty input are returned as given, so a null source yields null rather than
            // an empty string.
            if (string.IsNullOrEmpty(source))
            {
                return source;
            }
            StringBuilder sb;
            // A pooled builder is cleared first, losing whatever it held, and it still holds the
            // converted text after the call returns.
            if (sbPool is null)
                sb = new StringBuilder(source.Length);
            else { sb = sbPool; sb.Clear(); }
            for (int k = 0; k < source.Length; k++)
            {
                char c = source[k];
                if (Rules.TryGetValue(c, out var latin))
                {
                    // The lookahead reads the original source character, not its transliteration.
                    // At the end of the string a space is used, which the rule below never
                    // matches.
                    char nextChar = source.Length > k + 1 ? source[k + 1] : ' ';
                    latin = CheckSpecificRules(latin, nextChar);
                    sb.Append(latin);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
        static string CheckSpecificRules(string substitute, char nextSourceChar)
        {
            // Only two-letter substitutes ending in z reach the switch, and in the table those are
            // cz and Cz for ц and Ц.
            if (substitute.Length != 2 || substitute[1] != 'z')
                return substitute;
            switch (nextSourceChar)
            {
                case 'I':
                case 'i':
                case 'Ё':
                case 'Е':
                case 'И':
                case 'Й':
                case 'Ы':
                case 'Э':
                case 'Ю':
                case 'Я':
                case 'е':
                case 'и':
                case 'й':
                case 'ы':
                case 'э':
                case 'ю':
                case 'я':
                case 'ё':
                case 'Ѣ':
                case 'ѣ':
                case 'Ѵ':
                case 'ѵ':
                    // Before the listed vowels and i-like letters the z is dropped, so "ци"
                    // becomes "ci" while "ца" becomes "cza".
                    return substitute.Substring(0, 1);
                default:
                    return substitute;
            }
        }

    }
}

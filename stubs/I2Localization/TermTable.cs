// Stand-in for the term data of I2 Localization's LanguageSource: the languages and each term's translations, shipped with the game.
using System.Collections.Generic;

namespace I2.Loc
{
    internal static class TermTable
    {
        internal static readonly List<string> LanguageNames = new List<string>();
        internal static readonly List<string> LanguageCodes = new List<string>();
        internal static readonly Dictionary<string, string[]> Terms = new Dictionary<string, string[]>();

        internal static bool TryGet(string term, string language, out string translation)
        {
            translation = null;
            int index = LanguageNames.IndexOf(language);
            if (term == null || index < 0 || !Terms.TryGetValue(term, out string[] translations) || index >= translations.Length)
            {
                return false;
            }
            translation = translations[index];
            return !string.IsNullOrEmpty(translation);
        }
    }
}

// Stand-in for I2.Loc.LocalizationManager: the current language, term lookup in the term table and {[NAME]} parameters.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        private static string s_CurrentLanguage;

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return s_CurrentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                if (s_CurrentLanguage == value || !TermTable.LanguageNames.Contains(value))
                {
                    return;
                }
                s_CurrentLanguage = value;
                Localize.LocalizeAll();
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                int index = TermTable.LanguageNames.IndexOf(CurrentLanguage);
                return index < 0 ? "en" : TermTable.LanguageCodes[index];
            }
            set
            {
                int index = TermTable.LanguageCodes.IndexOf(value);
                if (index >= 0)
                {
                    CurrentLanguage = TermTable.LanguageNames[index];
                }
            }
        }

        public static void InitializeIfNeeded()
        {
            if (s_CurrentLanguage == null)
            {
                // The first language in the term table is used; I2 Localization instead starts in
                // a language saved from an earlier run or one that matches the device's language.
                s_CurrentLanguage = TermTable.LanguageNames.Count > 0 ? TermTable.LanguageNames[0] : "English";
            }
        }

        public static string GetTranslation(string Term)
        {
            return TryGetTranslation(Term, out string translation) ? translation : Term;
        }

        public static bool TryGetTranslation(string Term, out string Translation, string overrideLanguage = null)
        {
            return TermTable.TryGet(Term, overrideLanguage ?? CurrentLanguage, out Translation);
        }

        internal static void ApplyLocalizationParams(ref string translation, GameObject root)
        {
            if (string.IsNullOrEmpty(translation))
            {
                return;
            }
            int start = 0;
            while ((start = translation.IndexOf("{[", start)) >= 0)
            {
                int end = translation.IndexOf("]}", start);
                if (end < 0)
                {
                    return;
                }
                string name = translation.Substring(start + 2, end - start - 2);
                string value = GetParameterValue(name, root);
                if (value == null)
                {
                    start = end + 2;
                    continue;
                }
                translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                start += value.Length;
            }
        }

        private static string GetParameterValue(string name, GameObject root)
        {
            if (root != null)
            {
                foreach (LocalizationParamsManager manager in root.GetComponents<LocalizationParamsManager>())
                {
                    string value = manager.GetParameterValue(name);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }
            foreach (ILocalizationParamsManager manager in ParamManagers)
            {
                string value = manager.GetParameterValue(name);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }
    }
}

/*
 * Helpers around I2 Localization: copying a LocalizedString's term and its RTL and parameter
 * options onto a Localize component, loading a LocalizationStringParmPack's parameters into a
 * LocalizationParamsManager, fetching English text, and substituting {[name]} placeholders in a
 * translated string. The two ApplyLocalizationParams overloads share one algorithm and differ only
 * in the list type and in the array version's early return on null or empty text;
 * GetRawEnglishString uses the array version.
 */
using I2.Loc;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Oblelin.Game;
using Oblelin.Game.Localization;

namespace Oblelin.Engine.UI
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// Two flags are inverted when copied: ConvertNumbers becomes IgnoreNumbersInRTL and
        /// DontLocalizeParameters becomes AllowLocalizedParameters.
        /// </summary>
        public static void SetLocalizedString(this Localize component, I2.Loc.LocalizedString localizedString)
        {
            component.IgnoreRTL = localizedString.mRTL_IgnoreArabicFix;
            component.MaxCharactersInRTL = localizedString.mRTL_MaxLineLength;
            component.IgnoreNumbersInRTL = !localizedString.mRTL_ConvertNumbers;
            component.AllowLocalizedParameters = !localizedString.m_DontLocalizeParameters;
            component.SetTerm(localizedString.mTerm);
        }
        
        /// <summary>
        /// Scans the original string for {[name]} tokens while editing a StringBuilder copy, so
        /// replacements never shift the scan positions.
        /// </summary>
        public static void ApplyLocalizationParams(ref string translation, IReadOnlyList<LocalizationParamsManager.ParamValue> paramList,
            bool allowLocalizedParameters = true)
        {
            if (paramList.Count == 0)
                return;
            var resigued = new StringBuilder(translation);

            var pos = 0;
            while (pos >= 0 && pos < translation.Length)
            {
                int idx = translation.IndexOf("{[", pos);
                if (idx < 0)
                    break;
                int idx2 = translation.IndexOf("]}", idx);
                if (idx2 < 0)
                    break;
                // A second {[ before the closing ]} means the first was not a token: in "{[a
                // {[b]}" the scan resumes at the inner one and reads key b.
                int idx1 = translation.IndexOf("{[", idx + 1);
                if (idx1 > 0 && idx1 < idx2)
                {
                    pos = idx1;
                    continue;
                }

                var key = translation.Substring(idx + 2, idx2 - idx - 2);
                var index = paramList.FindIndex(existPair => existPair.Name == key);
                if (index > -1)
                {
                    var replace = translation.Substring(idx, idx2 - idx + 2);
                    // StringBuilder.Replace changes every copy of the token: "{[n]} of {[n]}" with
                    // n=2 becomes "2 of 2" in one pass, and the later match then replaces nothing.
                    resigued.Replace(replace, paramList[index].Value);
                    pos = idx2 + 2;
                }
                else
                {
                    // An unknown key abandons the whole substitution: translation is left
                    // unchanged, including replacements already made.
                    Debug.LogError("param may be wrong");
                    return;
                }
            }

            translation = resigued.ToString();
        }
        public static void ApplyLocalizationParams(ref string translation, LocalizationParamsManager.ParamValue[] paramList, bool allowLocalizedParameters = true)
        {
            if (paramList.Length == 0 || string.IsNullOrEmpty(translation))
                return;
            var resigued = new StringBuilder(translation);

            var pos = 0;
            while (pos >= 0 && pos < translation.Length)
            {
                int idx = translation.IndexOf("{[", pos);
                if (idx < 0)
                    break;
                int idx2 = translation.IndexOf("]}", idx);
                if (idx2 < 0)
                    break;
                int idx1 = translation.IndexOf("{[", idx + 1);
                if (idx1 > 0 && idx1 < idx2)
                {
                    pos = idx1;
                    continue;
                }

                var key = translation.Substring(idx + 2, idx2 - idx - 2);
                var index = paramList.FindIndex(existPair => existPair.Name == key);
                if (index > -1)
                {
                    var replace = translation.Substring(idx, idx2 - idx + 2);
                    resigued.Replace(replace, paramList[index].Value);
                    pos = idx2 + 2;
                }
                else
                {
                    Debug.LogError("param may be wrong");
                    return;
                }
            }

            translation = resigued.ToString();
        }

        /// <summary>
        /// Falls back to a message naming the term instead of returning null when no English
        /// translation exists.
        /// </summary>
        public static string GetEnglishString(this I2.Loc.LocalizedString localizedString)
        {
            if (LocalizationManager.TryGetTranslation(localizedString.mTerm, out var outString, overrideLanguage: "English"))
                return outString;
            return "Loc key " + localizedString.mTerm + " doesnt have EN translation";
        }

        public static void SetLocalizedString(this Localize loc, LocalizationStringParmPack pack,
            LocalizationParamsManager localizationParamsManager = null)
        {
            loc.SetLocalizedString(pack.TextLoc);

            if (localizationParamsManager != null)
            {
                // Clears existing parameters first so none from an earlier pack survive; null or
                // empty values are stored as empty strings.
                localizationParamsManager._Params.Clear();
                foreach (var paramPair in pack.ParamsArray)
                {
                    string value = paramPair.Value;
                    if (string.IsNullOrEmpty(paramPair.Value))
                    {
                        value = string.Empty;
                    }

                    localizationParamsManager.SetParameterValue(paramPair.Name, value, true);
                }
            }
        }

        /// <summary>
        /// English text with the pack's {[name]} parameters substituted, or the same fallback
        /// message as GetEnglishString.
        /// </summary>
        public static string GetRawEnglishString(this LocalizationStringParmPack pack)
        {
            if (LocalizationManager.TryGetTranslation(pack.TextLoc.mTerm, out var outString, overrideLanguage: "English"))
            {
                LocalizationExtensions.ApplyLocalizationParams(ref outString, pack.ParamsArray);
                return outString;
            }
            return "Loc key " + pack.TextLoc.mTerm + " doesnt have EN translation";
        }
    }
}

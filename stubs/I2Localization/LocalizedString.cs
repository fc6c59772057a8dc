// Stand-in for I2.Loc.LocalizedString: a term that reads as its translation in the current language.
using System;

namespace I2.Loc
{
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;
        public bool mRTL_IgnoreArabicFix;
        public int mRTL_MaxLineLength;
        public bool mRTL_ConvertNumbers;
        public bool m_DontLocalizeParameters;

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { mTerm = term };
        }

        public string GetRawString()
        {
            return LocalizationManager.TryGetTranslation(mTerm, out string translation) ? translation : string.Empty;
        }

        public override string ToString()
        {
            // The mRTL fields are never read here; I2 Localization uses them to fix right-to-left
            // text.
            string translation = LocalizationManager.GetTranslation(mTerm);
            if (!m_DontLocalizeParameters)
            {
                LocalizationManager.ApplyLocalizationParams(ref translation, null);
            }
            return translation;
        }
    }
}

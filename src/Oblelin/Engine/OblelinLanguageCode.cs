/*
 * Lists the offered language codes "en" and "zh-CN". Each call builds a fresh list, so callers may
 * modify it freely.
 */
using System.Collections.Generic;
using Oblelin.Engine;

namespace Oblelin.Engine
{
    public class OblelinLanguageCode : Singleton<OblelinLanguageCode>
    {
        const string EN = "en";
        const string ZH_CH = "zh-CN";

        public List<string> GetAvailableLanguageCode()
        {
            List<string> allLanguageCodes = new()
            {
                EN,
                ZH_CH
            };

            return allLanguageCodes;
        }
    }
}

/*
 * Reads the game language set in Steam at startup and applies the matching language code when that
 * language appears in a serialized list mapping Steam language names to codes. Awake builds the
 * lookup map and Start uses it; the large execution order value makes these callbacks run after
 * those of scripts with lower order values. The code goes to the general settings manager when an
 * instance exists; otherwise it is written straight to I2's current language code.
 */
using System.Collections.Generic;
using UnityEngine;

using Oblelin.Engine;

using static I2.Loc.LocalizationManager;

using DefaultExecutionOrder = UnityEngine.DefaultExecutionOrder;

namespace Oblelin.Game.Localization
{
    [System.Serializable]
    public struct SteamLanguageData
    {
        [SerializeField]
        private string m_steamLanguage;
        public string SteamLanguage => m_steamLanguage;

        [SerializeField]
        private string m_languageCode;
        public string LanguageCode => m_languageCode;
    }

    [DefaultExecutionOrder(10000)]
    public class SteamLanguageHandler : MonoBehaviour
    {
        [SerializeField]
        private List<SteamLanguageData> m_steamLanguageList = new();

        private Dictionary<string, string> m_steamLanguageMap = new();

        void Awake()
        {
            CreateSteamLanguageMap();
        }

        private void CreateSteamLanguageMap()
        {
            // Dictionary.Add throws if two list entries share the same Steam language name.
            foreach (SteamLanguageData steamLanguageData in m_steamLanguageList)
                m_steamLanguageMap.Add(steamLanguageData.SteamLanguage, steamLanguageData.LanguageCode);
        }

        private void Start()
        {
            // Without an initialized Steam client the language is left as it is and only an error
            // is logged.
            if (SteamManager.Initialized)
            {
                Steamworks.SteamApps.GetAvailableGameLanguages();

                Steamworks.SteamUtils.GetSteamUILanguage();

                var gameLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();
                SetGameLanguage(gameLanguage);
            }
            else
                Debug.LogError("SteamManager not initialized.");
        }

        private void SetGameLanguage(string language)
        {
            // Check whether given language is supported in our component list
            if (m_steamLanguageMap.ContainsKey(language))
            {
                if (OblelinGeneralSettingsManager.Instance != null)
                {
                    OblelinGeneralSettingsManager.Instance.SetPlatformLanguage(m_steamLanguageMap[language]);
                }
                else
                {
                    CurrentLanguageCode = m_steamLanguageMap[language];
                }
            }
        }
    }
}

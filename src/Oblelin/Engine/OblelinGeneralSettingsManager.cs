/*
 * Persists the chosen localization language as JSON under the app's persistent data folder and
 * applies it to LocalizationManager. Setup must run first: it takes the current language as the
 * default, loads the saved file if one exists, and applies the result. A successful load marks the
 * language as initialized. After that, SetPlatformLanguage only takes effect when no saved file
 * existed.
 */
using System.IO;
using UnityEngine;
using I2.Loc;
using Oblelin.Engine;
using Unity.Properties;
using Unity.Serialization.Json;

namespace Oblelin.Engine
{
    public class OblelinGeneralSettingsManager : Singleton<OblelinGeneralSettingsManager>
    {
        private const string SETTINGS_FOLDER = "Settings";
        private const string GENERAL_SETTINGS_FILENAME = "general.json";

        private OblelinGeneralSettings m_data;
        private OblelinGeneralSettings m_defaultData;
        private bool m_languageInitialized=false;

        public OblelinGeneralSettings GeneralSettings => m_data;

        public OblelinGeneralSettings DefaultData => m_defaultData;

        public void Setup()
        {
            m_defaultData = new OblelinGeneralSettings()
            {
                LanguageCode = LocalizationManager.CurrentLanguageCode
            };

            if (!Load())
            {
                m_data = m_defaultData;
            }
            Apply(m_data);
        }

        /// <summary>
        /// Writes the language LocalizationManager currently uses, not m_data, so whatever was
        /// applied last is what gets saved.
        /// </summary>
        public void Save()
        {
            var newData = new OblelinGeneralSettings()
            {
                LanguageCode = LocalizationManager.CurrentLanguageCode,
            };

            string rootFolder = Path.Combine(UnityEngine.Application.persistentDataPath, SETTINGS_FOLDER);
            Directory.CreateDirectory(rootFolder);

            var json = JsonSerialization.ToJson(newData);
            File.WriteAllText(Path.Combine(rootFolder, GENERAL_SETTINGS_FILENAME), json);
        }

        public bool Load()
        {
            string rootFolder = Path.Combine(UnityEngine.Application.persistentDataPath, SETTINGS_FOLDER);
            // CreateDirectory does nothing when the folder already exists, so Load and Save can
            // each run first.
            Directory.CreateDirectory(rootFolder);
            string path = Path.Combine(rootFolder, GENERAL_SETTINGS_FILENAME);
            if (!File.Exists(path))
            {
                return false;
            }

            var json = File.ReadAllText(path);
            JsonSerialization.FromJsonOverride(json, ref m_data);
            m_languageInitialized = true;
            return true;
        }

        public void Apply(OblelinGeneralSettings generalSettings)
        {
            m_data = generalSettings;
            LocalizationManager.CurrentLanguageCode = generalSettings.LanguageCode;
        }

        public void SetPlatformLanguage(string platformLanguageCode)
        {
            // Takes effect at most once: after a successful Load or a first call, later platform
            // codes are ignored.
            if (!m_languageInitialized)
            {
                m_defaultData = new OblelinGeneralSettings()
                {
                    LanguageCode = platformLanguageCode,
                };
                Apply(m_defaultData);
                m_languageInitialized = true;
            }
        }
    }
}

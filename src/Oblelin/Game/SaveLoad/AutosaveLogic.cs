/*
 * Chooses rotating autosave file paths for each save slot, cycling through a fixed set of backup
 * files per slot, and keeps the per-slot counters in a JSON settings file in the save folder. The
 * constructor loads those settings, writing a default file if none exists and falling back to
 * defaults on any error, then subscribes to app quit so the counters are written back. Every read
 * of AutosaveFilename advances the current slot's counter, so it should be read once per save.
 */
using System;
using System.IO;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.General;
using Oblelin.Game.App;
using Sirenix.OdinInspector;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public class AutosaveLogic
    {
        private const int MAX_BACKUP_SAVE_COUNT = 3;
        /// <summary>
        /// When defaults are used, the constructor keeps a reference to this same array, so
        /// advancing counters changes it in place.
        /// </summary>
        private static readonly AutosaveSettings DEFAULT_SETTINGS = new AutosaveSettings()
        {
            MaxCount = MAX_BACKUP_SAVE_COUNT,
            SlotCurrentIndexArray = new int[MAX_BACKUP_SAVE_COUNT],
        };

        private const string AUTOSAVE_SETTINGS_FILE = "autosave-settings.json";
        private static readonly JsonSerializationParameters m_serializationParams = new JsonSerializationParameters
        {
            Minified = false,
            InitialCapacity = 4096,
            Simplified = false,
            DisableSerializedReferences = false,
            RequiresThreadSafety = false,
        };

        /// <summary>
        /// Read from settings and written back on quit. The filename rotation in AutosaveFilename
        /// wraps by MAX_BACKUP_SAVE_COUNT, not by this value.
        /// </summary>
        private int m_maxCount;
        /// <summary>
        /// One counter per save slot, indexed by SaveManager.SaveSlotIndex, so the slot index must
        /// be below the array length.
        /// </summary>
        private int[] m_slotCurrentIndexArray;
        private SaveManager m_saveManager;

        public int MaxCount => m_maxCount;

        public AutosaveLogic(SaveManager saveManager)
        {
            m_saveManager = saveManager;

            AutosaveSettings autosaveSettings = GetSettings();

            m_maxCount = autosaveSettings.MaxCount;
            // If reading the settings failed, these are the default settings.
            m_slotCurrentIndexArray = autosaveSettings.SlotCurrentIndexArray;

            // Counters only reach disk here, on BEFORE_APP_QUIT.
            EventBus.AddListener(AppEvents.BEFORE_APP_QUIT, OnAppQuit);
        }

        private void OnAppQuit()
        {
            SaveCounters();
        }

        private void SaveCounters()
        {
            AutosaveSettings autosaveSettings = new AutosaveSettings
            {
                MaxCount = m_maxCount,
                SlotCurrentIndexArray = m_slotCurrentIndexArray,
            };

            // Failures are logged and swallowed, so quitting is never blocked by a write error.
            try
            {
                string path = Path.Combine(SaveSystemPaths.GetFolderPath(), AUTOSAVE_SETTINGS_FILE);
                string folderPath = SaveSystemPaths.GetFolderPath();

                Directory.CreateDirectory(folderPath);

                string jsonFileData = JsonSerialization.ToJson(autosaveSettings, m_serializationParams);
                File.WriteAllText(path, jsonFileData);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }


        public string AutosaveFilename
        {
            // Increments and stores the slot's counter before building the name. Example: slot 1
            // with counter 2 gives (2 + 1) % 3 = 0, so the result is "autosave-slot1-0.zip" in the
            // save folder. From a fresh counter of 0, the first autosave uses index 1.
            get
            {
                // Current slot
                int slotIndex = m_saveManager.SaveSlotIndex;

                // Next index
                int index = (m_slotCurrentIndexArray[slotIndex] + 1) % MAX_BACKUP_SAVE_COUNT;
                m_slotCurrentIndexArray[slotIndex] = index;

                string filename = $"autosave-slot{slotIndex}-{index}";

                // The built name never has an extension, so ".zip" is always appended here.
                if (Path.GetExtension(filename) != ".zip")
                {
                    filename += ".zip";
                }
                string folderPath = SaveSystemPaths.GetFolderPath();
                string path = Path.Combine(folderPath, filename);

                // Creates the folder so the caller can write to the returned path straight away.
                Directory.CreateDirectory(folderPath);

                return path;
            }
        }

        private AutosaveSettings GetSettings()
        {
            AutosaveSettings settings = default;

            try
            {
                string path = Path.Combine(SaveSystemPaths.GetFolderPath(), AUTOSAVE_SETTINGS_FILE);

                // An existing file is read as is. Otherwise the defaults are returned and also
                // written out so the file exists on the next run.
                if (File.Exists(path))
                {
                    string jsonFileData = File.ReadAllText(path);
                    settings = JsonSerialization.FromJson<AutosaveSettings>(jsonFileData, m_serializationParams);
                }
                else
                {
                    settings = DEFAULT_SETTINGS;

                    // Dump to disk for users to modify
                    string jsonFileData = JsonSerialization.ToJson(settings, m_serializationParams);

                    Directory.CreateDirectory(SaveSystemPaths.GetFolderPath());
                    File.WriteAllText(path, jsonFileData);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // Any read, parse or write error falls back to the defaults.
                settings = DEFAULT_SETTINGS;
            }

            return settings;
        }
    }
}

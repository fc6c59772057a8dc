/*
 * Represents one save file on disk by its path and keeps its metadata, screenshot and portrait in
 * memory. ReadHeader decodes only the metadata, portrait and screenshot entries through a static
 * set of header serializers. DeserializeFromFile reads every entry, hands each to the serializer
 * registered under its name, and captures the same three values along the way. Sorting save files
 * with CompareTo puts the newest first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    [Serializable]
    public class OblelinSavefile : IComparable<OblelinSavefile>
    {
        /// <summary>
        /// Names of the entries ReadHeader asks the encoder for; each must have a serializer in the
        /// dictionary below, or the lookup in ReadHeader throws.
        /// </summary>
        private static readonly HashSet<string> m_headerEntryNames = new HashSet<string>
        {
            "meta",
            "portrait.jpg",
            "screenshot.jpg"
        };
        
        /// <summary>
        /// These serializer objects are static, so every savefile instance shares them when reading
        /// headers.
        /// </summary>
        private static readonly Dictionary<string, ISaveFileEntrySerializer> m_headerSerializers = new Dictionary<string, ISaveFileEntrySerializer>
        {
            { "meta", new MetaDataEntrySerializer() },
            { "portrait.jpg", new PlayerPortraitSerializer() },
            { "screenshot.jpg", new ScreenshotEntrySerializer() }
        };
        
        private readonly string m_fullpath;
        
        [SerializeField] 
        private SavefileMetaData m_meta;
        private byte[] m_screenshot;
        private byte[] m_portrait;

        public string Fullpath => m_fullpath;
        public int SlotIndex => m_meta.SaveSlotIndex;
        public SavefileMetaData Meta => m_meta;
        public byte[] Screenshot => m_screenshot;
        public byte[] Portrait => m_portrait;

        public OblelinSavefile(string fullpath)
        {
            m_fullpath = fullpath;
        }

        public OblelinSavefile(string fullpath, SavefileMetaData meta, IEnumerable<SaveEntry> saveEntries)
        {
            m_fullpath = fullpath;
            m_meta = meta;

            // Only portrait and screenshot data are taken from the entries; metadata comes from
            // the separate argument, and any other entry is ignored.
            foreach (SaveEntry entry in saveEntries)
            {
                switch (entry.Name)
                {
                    case "portrait.jpg":
                        m_portrait = entry.Data;
                        break;
                    case "screenshot.jpg":
                        m_screenshot = entry.Data;
                        break;
                }
            }
        }

        public async Task ReadHeader()
        {
            List<SaveEntry> headerEntries = await SavefileEncoder.ReadFile(m_fullpath, m_headerEntryNames);
            foreach (SaveEntry entry in headerEntries)
            {
                ISaveFileEntrySerializer serializer = m_headerSerializers[entry.Name];
                serializer.Deserialize(entry.Data);
                
                switch (entry.Name)
                {
                    case "meta":
                        m_meta = (SavefileMetaData)serializer.Value;
                        break;
                    case "portrait.jpg":
                        m_portrait = (byte[])serializer.Value;
                        break;
                    case "screenshot.jpg":
                        m_screenshot = (byte[])serializer.Value;
                        break;
                    default:
                        Debug.LogError($"[SAVE_SYSTEM] Unexpected entry name '{entry.Name}'");
                        break;
                }
            }
        }

        public async Task WriteFile(IEnumerable<SaveEntry> entries)
        {
            await SavefileEncoder.WriteFile(m_fullpath, entries);
        }

        public async Task<IReadOnlyList<SaveEntry>> ReadFile()
        {
            List<SaveEntry> saveEntries = await SavefileEncoder.ReadFile(m_fullpath);
            // Moves the meta entry to the front so the metadata is deserialized before any other
            // entry; the comparer ranks all other pairs as equal, so it sets no order among them.
            saveEntries.Sort((a, b) =>
            {
                if (a.Name == "meta")
                    return -1;
                
                if (b.Name == "meta")
                    return 1;

                return 0;
            });

            return saveEntries;
        }

        public async Task DeserializeFromFile(SaveFileSerializers savefileSerializers)
        {
            var saveEntries = await ReadFile();
            foreach (SaveEntry entry in saveEntries)
            {
                bool success = savefileSerializers.TryGetValue(entry.Name, out ISaveFileEntrySerializer serializer);
                // Entries with no registered serializer are logged and skipped instead of stopping
                // the load.
                if (!success)
                {
                    Debug.LogError($"[SAVE_SYSTEM] Could not find serializer for '{entry.Name}'");
                    continue;
                }
                
                serializer.Deserialize(entry.Data);

                // The serializer holds the decoded value, so the three header values are refreshed
                // from the full read as well.
                switch (entry.Name)
                {
                    case "meta":
                        m_meta = (SavefileMetaData)serializer.Value;
                        break;
                    case "portrait.jpg":
                        m_portrait = (byte[])serializer.Value;
                        break;
                    case "screenshot.jpg":
                        m_screenshot = (byte[])serializer.Value;
                        break;
                }
            }
        }

        public int CompareTo(OblelinSavefile other)
        {
            // Compares the other file's creation time to this one's, which reverses the natural
            // order: if this save is older, the result is positive and it sorts after the newer
            // one.
            return other.m_meta.Created.CompareTo(m_meta.Created);
        }
    }
}

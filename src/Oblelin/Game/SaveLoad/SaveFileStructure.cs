/*
 * Holds the entry names used inside a save archive and a static set of prototype serializers,
 * which each serializer class registers under its name at startup. Callers get a fresh, cleared
 * copy of that set from Serializers. Struct entries are converted to and from UTF-8 JSON with the
 * shared savefile parameters.
 */
using System.Text;
using Unity.Collections;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Contains information about the save file structure.
    /// Such as file names for we save the data to the same as we knew the prefabs previously.
    /// 
    /// Also contains static function that help with serializing the data using generic struct handling.
    /// </summary>
    public static class SaveFileStructure
    {
        public const string METADATA_ENTRY_NAME = "meta";
        public const string SCREENSHOT_ENTRY_NAME = "screenshot.jpg";

        public const string GAME_DATA_ENTRY_NAME = "save";
        public const string ECS_BINARY_ENTRY_NAME = "ecssave.json";
        public const string PORTRAIT_ENTRY_NAME = "portrait.jpg";
        public const string TELEMETRY_ENTRY_NAME = "statistics.json";
        public const string GENERIC_SAVE_ENTRY_NAME = "data.json";
        /// <summary>
        /// Read only through Serializers, which returns a copy rather than these instances.
        /// </summary>
        private static readonly SaveFileSerializers m_serializerPrefabs = new SaveFileSerializers();

        public static SaveFileSerializers Serializers => m_serializerPrefabs.Copy();

        /// <summary>
        /// SubsystemRegistration runs before the default load time used by the serializers' own
        /// Setup methods, so the set is emptied before they register. This also drops entries kept
        /// from a previous play session when domain reload is off.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Setup()
        {
            m_serializerPrefabs.Clear();
        }

        public static void Add(string name, ISaveFileEntrySerializer serializer)
        {
            // A duplicate name is logged and ignored, so the first serializer registered under it
            // wins.
            if (m_serializerPrefabs.TryGetValue(name, out var existing))
            {
                Debug.LogError($"[SAVE_SYSTEM] Could not add entry '{serializer.GetType().Name}'. Entry with the same key already added '{existing.GetType().Name}'");
                return;
            }

            m_serializerPrefabs.Add(name, serializer);
        }

        public static byte[] Serialize<TStruct>(TStruct data, int capacity = 512) where TStruct : struct
        {
            // The writer starts at the given capacity and is disposed when the method returns.
            using var writer = new JsonWriter(capacity, Allocator.Persistent);
            JsonSerialization.ToJson(writer, data, SavefileJsonSerialization.Params);

            var json = writer.ToString();

            return Encoding.UTF8.GetBytes(json);
        }

        public static void Deserialize<TStruct>(byte[] bytes, out TStruct data) where TStruct : struct
        {
            var json = Encoding.UTF8.GetString(bytes);
            data = JsonSerialization.FromJson<TStruct>(json, SavefileJsonSerialization.Params);
        }
    }
}

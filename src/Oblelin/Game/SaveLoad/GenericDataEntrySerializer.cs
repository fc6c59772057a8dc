using System.Threading.Tasks;
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Serializer for the file "data.json"
    /// Generic SaveData structure, everything else is a separate entry
    /// </summary>
    public class GenericDataEntrySerializer : ISaveFileEntrySerializer
    {
        /// <summary>
        /// Null until CollectData or Deserialize runs; Serialize before that dereferences null.
        /// </summary>
        private GenericSaveData m_data;

        // ReSharper disable once UnusedMember.Local
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            SaveFileStructure.Add(SaveFileStructure.GENERIC_SAVE_ENTRY_NAME, new GenericDataEntrySerializer());
        }

        public object Value => m_data;

        public void Clear()
        {
            m_data = null;
        }

        public void CollectData()
        {
            // A new object on every save so data from an earlier save never leaks into this one.
            m_data = new GenericSaveData();

            // Should all GenericSaveDataHandlers listen for generic save
            // Fetch the necessary data from savable classes and store it in the GenericSaveData
            EventBus.Dispatch<GenericSaveData>(SaveLoadEvents.SAVE, m_data);
        }

        public void Deserialize(byte[] bytes)
        {
            m_data = new GenericSaveData();
            m_data.Deserialize(bytes);

            // Handlers receive their data here, at deserialize time; RestoreData does nothing
            // further.
            EventBus.Dispatch(SaveLoadEvents.LOAD, m_data);
        }

        public Task RestoreData()
        {
            return Task.CompletedTask;
        }

        public byte[] Serialize()
        {
            return m_data.Serialize();
        }


        public ISaveFileEntrySerializer Copy()
        {
            return new GenericDataEntrySerializer();
        }
    }
}

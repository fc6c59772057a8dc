using System.Threading.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Serializer for the file "statistics.json"
    /// Collects the telemetry data when saving
    /// and hands it back to the telemetry system when loading
    /// </summary>
    internal class TelemetryEntrySerializer : ISaveFileEntrySerializer
    {
        private byte[] m_bytes;

        // ReSharper disable once UnusedMember.Local
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            SaveFileStructure.Add(SaveFileStructure.TELEMETRY_ENTRY_NAME, new TelemetryEntrySerializer());
        }

        public object Value => m_bytes;

        public void Clear()
        {
            m_bytes = default;
        }

        public void CollectData()
        {
            m_bytes = Singleton<TelemetrySystem>.Instance.Serialize();
        }

        /// <summary>
        /// Data goes to the telemetry system at once; m_bytes stays untouched and RestoreData has
        /// nothing left to do.
        /// </summary>
        public void Deserialize(byte[] bytes)
        {
            Singleton<TelemetrySystem>.Instance.Deserialize(bytes);
        }

        public Task RestoreData()
        {
            return Task.CompletedTask;
        }

        public byte[] Serialize()
        {
            return m_bytes;
        }

        public ISaveFileEntrySerializer Copy() => new TelemetryEntrySerializer();
    }
}

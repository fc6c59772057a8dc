using System.Threading.Tasks;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Provide a generic entry serializer that is mainly used to wrap generic data making it serializable
    /// </summary>
    public interface ISaveFileEntrySerializer
    {
        public object Value { get; }

        /// <summary>
        /// CollectData gathers live state before Serialize; RestoreData pushes it back after
        /// Deserialize.
        /// </summary>
        public void CollectData();

        public byte[] Serialize();

        public void Deserialize(byte[] bytes);

        public Task RestoreData();

        public void Clear();

        /// <summary>
        /// Returns a separate serializer so the copy can be changed without touching this one.
        /// </summary>
        public ISaveFileEntrySerializer Copy();
    }
}

using System.Threading.Tasks;
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    //ISaveEntry : Provide a complex interface to handle the serialization of data that requires certain steps to be carried out before/after
    //serialization and/or deserialization
    public interface ISaveEntry
    {
        string Name { get; }
        /// <summary>
        /// Order of calls: PreSerialize, then Serialize; when loading, Deserialize, then
        /// PostDeserialize.
        /// </summary>
        void PreSerialize();
        void Serialize(IDataWriter writer);
        void Deserialize(IDataReader reader);
        /// <summary>
        /// Asynchronous, so restoring can wait on loading work before the load counts as done.
        /// </summary>
        Task PostDeserialize();
    }
}

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Custom serialization / deserialization implementation
    /// </summary>
    public interface ISavable
    {
        /// <summary>
        /// Serialize and Deserialize must handle the same fields in a matching way, or loading
        /// breaks.
        /// </summary>
        void Serialize(IDataWriter writer);
        void Deserialize(IDataReader reader);
    }
}

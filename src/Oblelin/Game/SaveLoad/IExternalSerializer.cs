namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Provide an interface for classes that wrap around another serializable structure, to allow them to be serialized by the serializer
    /// without the need of dedicated handling
    /// </summary>
    interface IExternalSerializer
    {
        /// <summary>
        /// The wrapped object, read or replaced around Serialize and Deserialize.
        /// </summary>
        object Value { get; set; }

        void Serialize(IDataWriter writer, string name);
        void Deserialize(IDataReader reader, string name);
    }
}

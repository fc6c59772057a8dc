using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Untyped base of ISaveOverride&lt;TValue&gt;, so overrides of any type share one collection.
    /// </summary>
    public interface ISaveOverride
    {
    }

    /// <summary>
    /// Provide additional methods to override how types are serialized/deserialized
    /// </summary>
    /// <typeparam name="TValue">The type to override</typeparam>
    public interface ISaveOverride<TValue> : ISaveOverride
    {
        /// <summary>
        /// Replaces the default handling for TValue; Read fills the existing value by ref.
        /// </summary>
        void Write(IDataWriter writer, TValue value);
        void Read(IDataReader reader, ref TValue value);
    }
}

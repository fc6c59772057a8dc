/*
 * Writes a value of one type to a Unity JsonWriter.
 */
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    internal interface ITypeWriter<T>
    {
        void Write(JsonWriter writer, T value);
    }
}

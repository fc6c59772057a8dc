/*
 * Writes each primitive type and string to a JsonWriter. Byte, sbyte, short and ushort are widened
 * to int before writing. A bool is passed as the text true or false. The remaining types go
 * straight to WriteValue.
 */
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    internal class TypeWriter : ITypeWriter<sbyte>, ITypeWriter<short>, ITypeWriter<int>, ITypeWriter<long>, ITypeWriter<byte>,
        ITypeWriter<ushort>, ITypeWriter<uint>, ITypeWriter<ulong>, ITypeWriter<float>, ITypeWriter<double>, ITypeWriter<bool>,
        ITypeWriter<char>, ITypeWriter<string>
    {
        public void Write(JsonWriter buffer, bool value)
        {
            // A bool goes through the string overload as text, not as a boolean value.
            buffer.WriteValue(value ? "true" : "false");
        }
        public void Write(JsonWriter buffer, ushort value)
        {
            // Widening to int keeps every ushort value, 0 to 65535, exact. The short, byte and
            // sbyte writers widen the same way without loss.
            buffer.WriteValue((int)value);
        }
        public void Write(JsonWriter buffer, short value)
        {
            buffer.WriteValue((int)value);
        }
        public void Write(JsonWriter buffer, int value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, long value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, byte value)
        {
            buffer.WriteValue((int)value);
        }
        public void Write(JsonWriter buffer, uint value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, float value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, ulong value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, char value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, string value)
        {
            buffer.WriteValue(value);
        }
        public void Write(JsonWriter buffer, sbyte value)
        {
            buffer.WriteValue((int)value);
        }
        public void Write(JsonWriter buffer, double value)
        {
            buffer.WriteValue(value);
        }
    }
}

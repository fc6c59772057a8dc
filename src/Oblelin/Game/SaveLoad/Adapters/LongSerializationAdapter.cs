/*
 * Registers a global JSON adapter for long when the runtime loads. The adapter writes each long as
 * its decimal text through writer.Write, and reads a long back from the view's Int64 value.
 */
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Game.SaveLoad.Adapters
{
    internal class LongSerializationAdapter : IJsonAdapter<long>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void StaticRegister()
        {
            Unity.Serialization.Json.JsonSerialization.AddGlobalAdapter(new LongSerializationAdapter());
        }
        public long Deserialize(SerializedValueView view)
        {
            return view.AsInt64();
        }
        public void Serialize(JsonStringBuffer writer, long value)
        {
            writer.Write(value.ToString());
        }
    }
}

/*
 * Registers at runtime start a global JSON adapter that writes UniqueId as its string form and
 * rebuilds it with UniqueId.Parse, so round trips rely on ToString and Parse agreeing.
 */
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    public class UniqueIdAdapter : IJsonAdapter<UniqueId>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void StaticRegister() =>
            JsonSerialization.AddGlobalAdapter(new UniqueIdAdapter());

        public void Serialize(JsonStringBuffer writer, UniqueId value)
        {
            writer.WriteEncodedJsonString(value.ToString());
        }

        public UniqueId Deserialize(SerializedValueView view)
        {
            return UniqueId.Parse(view.AsStringView().ToString());
        }
    }
}

/*
 * Registers a global JSON adapter for DatabaseObject. Writing stores only the object's Id as a
 * string. Reading parses that string as a Guid, wraps it in a ConfigId and looks the object up in
 * the ObjectDatabase singleton.
 */
using Oblelin.Engine.Database;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine
{
    public class DatabaseObjectAdapter : Unity.Serialization.Json.Adapters.Contravariant.IJsonAdapter<DatabaseObject>
    {
        // Avoid the costs of reflectively loading the adapters at runtime - Rely on RuntimeInitializeOnLoadMethod attribute
        [RuntimeInitializeOnLoadMethod]
        static void StaticRegister() => JsonSerialization.AddGlobalAdapter(new DatabaseObjectAdapter());

        public void Serialize(JsonStringBuffer writer, DatabaseObject value)
        {
            writer.WriteEncodedJsonString(value.Id.ToString());
        }

        public object Deserialize(SerializedValueView view)
        {

            var idString = view.AsStringView().ToString();
            var guid = new System.Guid(idString);
            ConfigId id = ConfigId.Create(guid);

            var databaseObject = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject(id);
            // A missing object is only logged. Null is then returned to the serializer rather than
            // an exception being thrown.
            if (databaseObject == null)
            {
                Debug.LogError($"Can't find DatabaseObject with ID: {id}");
            }
            return databaseObject;
        }
    }
}

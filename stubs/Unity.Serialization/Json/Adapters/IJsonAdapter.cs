// Stand-in for Unity.Serialization.Json.Adapters.IJsonAdapter: custom JSON for a value of one type.
namespace Unity.Serialization.Json.Adapters
{
    public interface IJsonAdapter
    {
    }

    public interface IJsonAdapter<TValue> : IJsonAdapter
    {
        void Serialize(JsonStringBuffer writer, TValue value);

        TValue Deserialize(SerializedValueView view);
    }
}

namespace Unity.Serialization.Json.Adapters.Contravariant
{
    public interface IJsonAdapter<in TValue> : IJsonAdapter
    {
        void Serialize(JsonStringBuffer writer, TValue value);

        object Deserialize(SerializedValueView view);
    }
}

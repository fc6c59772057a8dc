// Stand-in for Unity.Serialization.Json.JsonWriterOptions: how a JsonWriter lays out its text.
namespace Unity.Serialization.Json
{
    public struct JsonWriterOptions
    {
        public bool Minified;
    }
}

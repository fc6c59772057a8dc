// Stand-in for Unity.Serialization.Json.TokenType: the kind of a JSON value.
namespace Unity.Serialization.Json
{
    public enum TokenType
    {
        Undefined,
        Object,
        Array,
        String,
        Primitive
    }
}

// Stand-in for Unity.Serialization.DontSerializeAttribute: a property the JSON serializer skips.
using System;

namespace Unity.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DontSerializeAttribute : Attribute
    {
    }
}

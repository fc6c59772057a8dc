// Stand-in for Sirenix.Serialization's attributes: OdinSerialize and PreviouslySerializedAs mark fields for its serializer.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class PreviouslySerializedAsAttribute : Attribute
    {
        public string Name;

        public PreviouslySerializedAsAttribute(string name)
        {
            Name = name;
        }
    }
}

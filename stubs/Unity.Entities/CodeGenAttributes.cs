// Stand-in for the Unity.Entities attributes the code generator and serializer read: they only mark.
using System;

namespace Unity.Entities
{
    [AttributeUsage(AttributeTargets.All)]
    public class DOTSCompilerGeneratedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class)]
    public class ChunkSerializableAttribute : Attribute
    {
    }
}

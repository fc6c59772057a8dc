// Stand-in for Unity.Serialization.FormerNameAttribute: the name a type or member was saved under before a rename.
using System;

namespace Unity.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class FormerNameAttribute : Attribute
    {
        public FormerNameAttribute(string oldName)
        {
            OldName = oldName;
        }

        public string OldName { get; }
    }
}

// Stand-in for Unity.Properties.CreatePropertyAttribute: puts a field or property in the type's property bag.
using System;

namespace Unity.Properties
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CreatePropertyAttribute : Attribute
    {
    }
}

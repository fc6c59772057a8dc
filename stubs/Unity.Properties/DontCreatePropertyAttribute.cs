// Stand-in for Unity.Properties.DontCreatePropertyAttribute: keeps a field out of the type's property bag.
using System;

namespace Unity.Properties
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DontCreatePropertyAttribute : Attribute
    {
    }
}

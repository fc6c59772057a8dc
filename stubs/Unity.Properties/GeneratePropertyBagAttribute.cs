// Stand-in for Unity.Properties.GeneratePropertyBagAttribute: marks a type whose bag the generator wrote.
using System;

namespace Unity.Properties
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class GeneratePropertyBagAttribute : Attribute
    {
    }
}

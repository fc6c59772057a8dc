using System;

namespace Oblelin.Engine
{
    /// <summary>
    /// Marks a field of an interface or abstract type whose concrete type is picked in the
    /// inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TypeSelectAttribute : Attribute
    {
    }
}

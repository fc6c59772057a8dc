/*
 * Marker attribute for properties; it carries no data.
 */
using System;

namespace Engine.NGraph.Runtime
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NPropertyAttribute : Attribute
    {
    }
}

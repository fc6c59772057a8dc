/*
 * Marker attribute for methods; it carries no data.
 */
using System;

namespace Engine.NGraph.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class NMethodAttribute : Attribute
    {
        
    }
}

/*
 * Marker attribute with no members, allowed on any kind of code element.
 */
using System;

namespace Engine.OperationGraph
{
    [AttributeUsage( AttributeTargets.All )]
    public class GraphIgnoreAttribute : Attribute
    {
    }
} 

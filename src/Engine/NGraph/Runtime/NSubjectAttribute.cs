/*
 * Marker attribute for classes, structs and interfaces; it carries no data.
 */
using System;

namespace Engine.NGraph.Runtime
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public class NSubjectAttribute : Attribute
    {
    }
}

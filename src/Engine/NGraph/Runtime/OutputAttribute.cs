/*
 * Attribute for NOutput fields that sets the port label. ShowDelay defaults to true.
 */
using System;

namespace Engine.NGraph.Runtime
{
    public class OutputAttribute : Attribute
    {
        public string Name { get; set; }
        public bool ShowDelay { get; set; } = true;
    }
}

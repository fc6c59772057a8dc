/*
 * Tags a field with a name string; AllowMultiple is false, so each field takes at most one.
 */
using System;

namespace Engine.NGraph.Runtime
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class EntryAttribute : Attribute
    {
        public string Name { get; }
        
        public EntryAttribute(string name)
        {
            Name = name;
        }
    }
}

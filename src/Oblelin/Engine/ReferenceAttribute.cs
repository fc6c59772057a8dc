/*
 * Marks a field or property as holding a reference; the expected type is GameObject when none is
 * given.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ReferenceAttribute : Attribute
    {
        public Type Type { get; }

        public ReferenceAttribute(Type type = null)
        {
            Type = type ?? typeof(GameObject);
        }
    }
}

/*
 * A field-only Unity PropertyAttribute that carries an object type and two drawing flags for an
 * inspector drawer.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.Database
{
    [AttributeUsage(System.AttributeTargets.Field)]
    public class DatabaseIdAttribute : PropertyAttribute
    {
        public Type ObjectType { get; set; }

        public bool DrawLabel { get; set; }

        public bool DrawInline { get; set; }
    }
}

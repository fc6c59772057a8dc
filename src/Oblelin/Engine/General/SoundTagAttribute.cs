/*
 * Empty marker attribute for fields and properties, at most one per member.
 */
using System;

namespace Oblelin.Engine.General
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class SoundTagAttribute : Attribute {}
}

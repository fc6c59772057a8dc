/*
 * Marks a class for InitializableCollection's startup scan; it applies to classes only.
 */
using System;

namespace Oblelin.Engine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class InitializableSingletonAttribute : Attribute
    {
    }
}

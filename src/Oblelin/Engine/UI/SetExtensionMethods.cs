/*
 * Adds an AsReadOnly extension that passes any ISet to a new ReadOnlySet.
 */
using System.Collections.Generic;

namespace Oblelin.Engine.UI
{
    public static class SetExtensionMethods
    {
        public static ReadOnlySet<T> AsReadOnly<T>(
            this ISet<T> set)
        {
            return new ReadOnlySet<T>(
                set);
        }
    }
}

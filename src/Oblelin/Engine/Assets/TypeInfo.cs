using UnityEngine;

namespace Oblelin.Engine.Assets
{
    /// <summary>
    /// Utility class used to convert types -> TypeInfo to use as trait type constraint.
    /// </summary>
    /// <typeparam name="T">The type.</typeparam>
    public static class TypeInfo<T>
    {
        // Handles IsAssignableFrom<TOther>() for the given T.
        private struct AssignablePair<TOther>
        {
            /// <summary>
            /// Computed once per T and TOther pair by the static initializer, so repeated checks
            /// cost a field read rather than reflection.
            /// </summary>
            public static bool Value { get; } = typeof(T).IsAssignableFrom(typeof(TOther));
        }


        /// <summary>
        /// Is T assignable from TOther?
        /// </summary>
        public static bool IsAssignableFrom<TOther>()
        {
            // The generic struct gives each type pair its own cached static value.
            return AssignablePair<TOther>.Value;
        }

        /// <summary>
        /// Is the type a game object type?
        /// </summary>
        public static bool IsGameObject { get; } = typeof(T) == typeof(GameObject);

        /// <summary>
        /// Is the type a Unity object type?
        /// </summary>
        public static bool IsUnityObject { get; } = typeof(Object).IsAssignableFrom(typeof(T));

        /// <summary>
        /// Is the type a Unity component type?
        /// </summary>
        public static bool IsUnityComponent { get; } = typeof(Component).IsAssignableFrom(typeof(T));
    }
}

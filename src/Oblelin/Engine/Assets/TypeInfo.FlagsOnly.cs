/*
 * Works out once per T, in static initializers, whether T is a Component type or a GameObject
 * type.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Oblelin.Engine.Assets
{
    public static class TypeInfo<T>
    {
        private static readonly Type s_type = typeof(T);

        public static bool IsUnityComponent { get; } = typeof(Component).IsAssignableFrom(s_type);
        public static bool IsGameObject { get; } = typeof(GameObject).IsAssignableFrom(s_type);
        
    }
}

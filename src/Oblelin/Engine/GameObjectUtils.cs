/*
 * Extension shortcuts for Unity objects: calling Object.Destroy on the receiver, and getting a
 * component or adding one when the GameObject has none of that type.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class GameObjectUtils
    {
        public static void Destroy(this Object @object)
        {
            Object.Destroy(@object);
        }

        public static TComponent AddOrGet<TComponent>(this GameObject gameObject) where TComponent : Component
        {
            return gameObject.TryGetComponent<TComponent>(out var component) ? component : gameObject.AddComponent<TComponent>();
        }
        
        
    }
}

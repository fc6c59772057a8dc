/*
 * Resolves a UniqueId through ReferenceManager.Instance into a GameObject, component, Entity or
 * metadata record. Every lookup except the component one returns the manager's result unchanged.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine
{
    public static class UniqueIdExtensions
    {
        public static bool TryGetMonoComponent<TComponent>(this UniqueId id, out TComponent component) where TComponent : Component
        {
            // The go == null test also rejects a registered GameObject that Unity has destroyed,
            // because Unity's equality treats destroyed objects as null.
            if (!ReferenceManager.Instance.TryGet(id, out GameObject go) || go == null)
            {
                component = null;
                return false;
            }

            // An object that lacks TComponent counts as not found too.
            component = go.GetComponent<TComponent>();
            return component != null;
        }
        
        public static bool TryGetGameObject(this UniqueId id, out GameObject gameObject)
        {
            return ReferenceManager.Instance.TryGet(id, out gameObject);
        }
        
        public static bool TryGetEntity(this UniqueId id, out Entity entity)
        {
            return ReferenceManager.Instance.TryGet(id, out entity);
        }
        
        public static bool TryGetMeta(this UniqueId id, out ReferencedObjectMeta meta)
        {
            return ReferenceManager.Instance.TryGet(id, out meta);
        }
    }
}

/*
 * Helpers that copy an EntityQuery's results into a temporary native array and read index 0. The
 * using declaration disposes the array when the method returns. The Try variants report whether
 * anything matched and give default on an empty result.
 */
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Engine
{
    public static class EntityQueryExtensions
    {
        /// <summary>
        /// No length check is made, so the query must match at least one entity.
        /// </summary>
        public static TComponent GetFirst<TComponent>(this EntityQuery query) where TComponent : struct, IComponentData
        {
            using var components = query.ToComponentDataArray<TComponent>(Allocator.TempJob);
            return components[0];
        }

        public static bool TryGetFirst<TComponent>(this EntityQuery query, out TComponent component) where TComponent : struct, IComponentData
        {
            bool success = false;
            using var components = query.ToComponentDataArray<TComponent>(Allocator.TempJob);
            // The assignment inside the condition stores the match result in success before
            // branching on it.
            if (success = components.Length > 0)
            {
                component = components[0];
            }
            else
            {
                component = default;
            }
            return success;
        }

        public static bool TryGetFirstEntity(this EntityQuery query, out Entity entity)
        {
            bool success = false;
            using var entities = query.ToEntityArray(Allocator.TempJob);
            if (success = entities.Length > 0)
            {
                entity = entities[0];
            }
            else
            {
                entity = default;
            }
            return success;
        }

        /// <summary>
        /// Works the same as TryGetFirstEntity: it returns the first match and does not check that
        /// only one entity matched.
        /// </summary>
        public static bool TryGetSingletonEntity(this EntityQuery query, out Entity entity)
        {
            bool success = false;
            using var entities = query.ToEntityArray(Allocator.TempJob);
            if (success = entities.Length > 0)
            {
                entity = entities[0];
            }
            else
            {
                entity = default;
            }
            return success;
        }
    }
}

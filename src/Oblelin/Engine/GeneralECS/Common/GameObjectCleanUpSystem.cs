/*
 * Tears down spawned GameObjects for entities that have lost both LocalToWorld and
 * AssetReferenceComponent but still carry UnityInstanceComponent. Destroying an entity leaves only
 * its system-state components, so this is the case after destruction. Each match has its instance
 * destroyed and its managed components removed, on the main thread.
 */
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Oblelin.Engine.GeneralECS.Common
{
    public class GameObjectCleanUpSystem : MainThreadSystemBase
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities
                .WithNone<LocalToWorld, AssetReferenceComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, UnityInstanceComponent prefabInstanceComponent) =>
                {
                    // Structural changes inside ForEach are allowed only because of
                    // WithStructuralChanges and Run.
                    Object.Destroy(prefabInstanceComponent.Instance);
                    // Removing this last system-state component lets a destroyed entity finally be
                    // deleted.
                    EntityManager.RemoveComponent<UnityInstanceComponent>(entity);
                    EntityManager.RemoveComponent<UnityEngine.Transform>(entity);
                })
                .Run();
        }
    }
}

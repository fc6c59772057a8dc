/*
 * Pushes each entity's LocalToWorld position and rotation onto its attached Unity Transform every
 * frame, on the main thread without Burst, because Transform is a managed object.
 */
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Transform
{
    

    public class DynamicTransformSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities.WithAll<DynamicTransformComponent, UnityEngine.Transform, LocalToWorld>()
                .ForEach((Entity entity, UnityEngine.Transform transform, in LocalToWorld localToWorld) =>
                {
                    // A destroyed GameObject's Transform compares equal to null, and removing the
                    // component keeps the entity out of later passes.
                    if (transform == null)
                    {
                        EntityManager.RemoveComponent<UnityEngine.Transform>(entity);
                        return;
                    }
                    transform.position = localToWorld.Position;
                    transform.rotation = localToWorld.Rotation;

                }).WithoutBurst().WithStructuralChanges().Run();

        }
    }
}

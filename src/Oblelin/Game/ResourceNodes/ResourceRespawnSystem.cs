/*
 * Counts down respawn timers for resource nodes on each update while a NextDayComponent singleton
 * exists, skipping blocked nodes and nodes that still have a UnityInstanceComponent. When a
 * counter reaches zero or below, the respawn component is removed and StaticTransformComponent and
 * SpawnComponent are added through the end-of-simulation command buffer. For example, a node
 * starting at 2 respawns on the second update.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Game.Phase;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.ResourceNodes
{
    public class ResourceRespawnSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            RequireSingletonForUpdate<NextDayComponent>();
        }

        protected override void OnUpdate()
        {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            Entities
                .WithAll<ResourceNodeComponent>()
                .WithNone<ResourceNodeBlockedComponent, UnityInstanceComponent>()
                .ForEach((Entity entity, ref ResourceNodeRespawnComponent respawnComponent) =>
                {
                    respawnComponent.CountDownTurn--;
                    if (respawnComponent.CountDownTurn <= 0)
                    {
                        ecb.RemoveComponent<ResourceNodeRespawnComponent>(entity);
                        ecb.AddComponent<StaticTransformComponent>(entity);
                        ecb.AddComponent<SpawnComponent>(entity);
                    }
                }).WithStructuralChanges().Run();
        }
    }
}

/*
 * Cleans up activity auras whose base aura is gone. Entities that still carry
 * ActivityAuraComponent without an AuraComponent lose it, and every entity holding
 * ActivityComponent is marked with RecalculateActivityListComponent so its list can be rebuilt.
 * Both changes are recorded into one command buffer instead of being applied during the ForEach
 * iteration, so the structural changes happen when that buffer plays back. The two static helpers
 * describe the same two entity sets for other systems.
 */
namespace Oblelin.Game.BaseCamp
{

    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    public class DiscardActivityAuraSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();

            var query = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                None = new ComponentType[]
                {
                    ComponentType.ReadOnly<AuraComponent>()
                },
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<ActivityAuraComponent>()
                },
            });

            // The system updates only while at least one orphaned activity aura exists, so
            // recalculation flags are not added on frames where nothing was discarded.
            RequireForUpdate(query);
        }

        /// <summary>
        /// This matches the same orphaned set as the OnCreate query, but it is created through the
        /// caller's GetEntityQuery.
        /// </summary>
        public static EntityQuery GetAwardQuery(ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<ActivityAuraComponent>()
                },
                None = new ComponentType[]
                {
                    ComponentType.ReadWrite<AuraComponent>()
                }
            });
        }

        public static EntityQuery GetRecalcQuery(ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<ActivityComponent>()
                },
            });
        }

        protected override void OnUpdate()
        {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            Entities
            .WithAll<ActivityAuraComponent>()
            .WithNone<AuraComponent>()
            .ForEach((Entity entity) =>
            {
                ecb.RemoveComponent<ActivityAuraComponent>(entity);

            }).Schedule();


            Entities
            .WithName("OnUpdate_LambdaJob1")
            .WithAll<ActivityComponent>()
            .ForEach((Entity entity) =>
            {
                // Every ActivityComponent entity is flagged, not only those tied to the removed
                // aura, so a single discard marks all of them.
                ecb.AddComponent<RecalculateActivityListComponent>(entity);
            }
            ).Schedule();
        }
    }
}

/*
 * Removes QualityAuraComponent from entities that no longer have an AuraComponent, then flags each
 * entity with a QualityProviderBufferElement buffer with RecalculateQualityListComponent. The
 * removal and the flagging are both queued in one command buffer, which keeps structural changes
 * out of the ForEach iteration. GetAwardQuery and GetRecalcQuery expose those same two entity sets
 * to other systems through the caller's GetEntityQuery.
 */
namespace Oblelin.Game.BaseCamp
{

    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    public class DiscardQualityAuraSystem : MainThreadSystemBase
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
                    ComponentType.ReadOnly<QualityAuraComponent>()
                },
            });

            // Without this requirement the system would run every frame and flag all quality
            // providers even when no quality aura had lost its AuraComponent.
            RequireForUpdate(query);
        }

        public static EntityQuery GetAwardQuery(ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<QualityAuraComponent>()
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
                    ComponentType.ReadOnly<QualityProviderBufferElement>()
                },
            });
        }

        protected override void OnUpdate()
        {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            Entities
            .WithAll<QualityAuraComponent>()
            .WithNone<AuraComponent>()
            .ForEach((Entity entity) =>
            {
                ecb.RemoveComponent<QualityAuraComponent>(entity);

            }).Schedule();


            Entities
            .WithName("OnUpdate_LambdaJob1")
            .WithAll<QualityProviderBufferElement>()
            .ForEach((Entity entity) =>
            {
                // The flag goes on every provider entity, whichever aura was removed. This system
                // only adds the flag and performs no recalculation itself.
                ecb.AddComponent<RecalculateQualityListComponent>(entity);
            }
            ).Schedule();
        }
    }
}

/*
 * Removes ValueAuraComponent from entities that no longer have an AuraComponent, then flags every
 * entity with AccumulatedValueComponent for recalculation. The RequireForUpdate query means
 * OnUpdate runs only while such a leftover entity exists, and all changes are applied when the
 * end-of-simulation command buffer plays back.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public class DiscardValueAuraSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();

            EntityManager entityManager = EntityManager;
            RequireForUpdate(entityManager.CreateEntityQuery(
                new EntityQueryDesc
                {
                    None = new[] { ComponentType.ReadOnly<AuraComponent>() },
                    All = new[] { ComponentType.ReadOnly<ValueAuraComponent>() }
                }));
        }

        protected override void OnUpdate()
        {
            EntityCommandBuffer ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            Entities.WithAll<ValueAuraComponent>().WithNone<AuraComponent>().ForEach((Entity entity) =>
            {
                ecb.RemoveComponent<ValueAuraComponent>(entity);
            }).Run();

            // Every accumulated value is recalculated, because a removed aura may have contributed
            // to any of them.
            Entities.WithAll<AccumulatedValueComponent>().ForEach((Entity entity) =>
            {
                ecb.AddComponent<RecalculateValueComponent>(entity);
            }).Run();
        }
    }
}

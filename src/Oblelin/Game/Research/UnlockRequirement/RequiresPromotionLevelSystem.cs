/*
 * Lowers the unlock counter of locked entities whose promotion-level requirement is now met,
 * driven by the promotion-completed event rather than by per-frame work. OnCreate builds a query
 * of locked entities that carry both the requirement and a counter, and subscribes the handler;
 * OnDestroy unsubscribes it. Each entity that passes loses its requirement component, so it is
 * counted once.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Promotion;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// Listens to PromotionEvents.PROMOTION_COMPLETED to determine if a promotion has been completed (for Entity as the promotion level).
    /// If the required level is less than or equal to the promotion level, we decrement the counter and remove the component
    /// </summary>
    public class RequiresPromotionLevelSystem : MainThreadSystemBase
    {
        private EntityQuery m_researchQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_researchQuery = EntityManager.CreateEntityQuery(new ComponentType[]
            {
                ComponentType.ReadOnly<EntityLockedComponent>(),
                ComponentType.ReadWrite<RequiresPromotionLevelComponent>(),
                ComponentType.ReadWrite<RequirementCounterComponent>(),
            });

            // All work happens in this callback; OnUpdate is empty.
            EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
        }

        private void OnPromotionCompleted(PromotionData data)
        {
            NativeArray<Entity> unlockables = m_researchQuery.ToEntityArray(Allocator.Temp);

            for (int i = 0; i < unlockables.Length; i++)
            {
                Entity entity = unlockables[i];
                int promotionLevel = EntityManager.GetComponentData<RequiresPromotionLevelComponent>(entity).Value;

                // Example: a required level of 2 with PrevPromotionLevelIndex 3 passes, while a
                // required level of 4 fails, so that entity keeps its component and is checked
                // again at the next completion.
                if (Singleton<PromotionManager>.Instance.PrevPromotionLevelIndex >= promotionLevel)
                {
                    int counter = EntityManager.GetComponentData<RequirementCounterComponent>(entity).Value - 1;
                    EntityManager.SetComponentData(entity, new RequirementCounterComponent { Value = counter });
                    // Removing the component takes the entity out of m_researchQuery, so a later
                    // promotion cannot lower its counter again. The loop still walks the array it
                    // already copied, so this structural change does not disturb it.
                    EntityManager.RemoveComponent<RequiresPromotionLevelComponent>(entity);
                }
            }

            unlockables.Dispose();
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {

        }
    }
}

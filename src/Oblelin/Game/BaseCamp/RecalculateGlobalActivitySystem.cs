/*
 * Collects every global activity aura into the activity buffer of the global aura entity. It runs
 * only while some entity carries both the recalculation request and the global aura component.
 * Entries are appended to what the buffer already holds.
 */
namespace Oblelin.Game.BaseCamp
{
    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    public class RecalculateGlobalActivitySystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            // Both components must sit on the same entity for this query to match and let the
            // system update.
            RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<RecalculateActivityListComponent>(),
            ComponentType.ReadOnly<GlobalAuraComponent>()));
        }

        protected override void OnUpdate()
        {
            // The buffer is fetched once before the loop; adding elements does not change
            // structure, so the handle stays usable inside ForEach.
            var globalActivityList = EntityManager.GetBuffer<ActivityComponent>(GlobalAura.GetEntity());

            Entities
                .ForEach((Entity auraEntity, in AuraComponent auraComponent, in ActivityAuraComponent activityAuraData) =>
                {
                    // Non-global auras are handled per building by RecalculateActivityListSystem's
                    // overlap test instead.
                    if (!auraComponent.IsGlobal) return;

                    var activityType = EntityManager.GetComponentData<ActivityAuraComponent>(auraEntity).ActivityType;
                    globalActivityList.Add(new ActivityComponent()
                    {
                        ActivityProvider = auraEntity,
                        ActivityType = activityType
                    });
                })
                .WithoutBurst()
                .Run();
        }
    }
}

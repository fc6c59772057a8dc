/*
 * Turns a finished building relocation into recalculation requests. The system subscribes to the
 * relocation event when it is created, unsubscribes when it is destroyed, and disables itself, so
 * its empty update never runs. Its helpers tag an entity with request components.
 * RecalculateActivityListSystem picks up and removes the activity-list tag.
 */
namespace Oblelin.Game.BaseCamp
{
    using Oblelin.Game.BaseCamp.BasePlanning;
    using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
    using Unity.Collections;
    using Unity.Entities;

    public partial class RecalculateAuraOnBuildingRelocate : SystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            Engine.Events.EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, this.OnBuildingRelocated);
            // Disabling only stops OnUpdate; the event listener stays registered until OnDestroy.
            Enabled = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Engine.Events.EventBus.RemoveListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, this.OnBuildingRelocated);
        }

        protected override void OnUpdate()
        {
        }

        private void UpdateActivityList(Entity entity)
        {
            // Immediate structural change through EntityManager, unlike the deferred command
            // buffer used by the consumer.
            EntityManager.AddComponent<RecalculateActivityListComponent>(entity);
        }

        private void UpdateQualityList(Entity entity)
        {
            EntityManager.AddComponent<RecalculateQualityListComponent>(entity);
        }

        private void UpdateValue(Entity entity)
        {
            EntityManager.AddComponent<RecalculateValueComponent>(entity);
        }
    }
}

/*
 * Turns component changes on visitor and employee entities into need-state events on the EventBus.
 * Each system pairs a need component with a satisfying component. A change to the need component
 * dispatches that need as active (true), and a change to the satisfying component dispatches it as
 * cleared (false). Every query runs on the main thread without Burst so that the managed EventBus
 * call can run.
 */
namespace Oblelin.Game.Visitor.Needs
{
    using Unity.Entities;
    using Unity.Mathematics;
    using Unity.Collections;
    using Unity.Burst;
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;

    public class JobNeedTrackingSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            // WithChangeFilter works per chunk, not per entity. Any write access to
            // JobNeedComponent in a chunk since this system last ran dispatches for every matching
            // entity in that chunk, so listeners can get repeated true events for entities whose
            // value did not change.
            Entities.WithAll<EmployeeTagComponent>().WithChangeFilter<JobNeedComponent>().ForEach((Entity entity) =>
            {
                EventBus.Dispatch(VisitorNeedsEvents.NEED_STATE_CHANGED, (entity, NeedsEvent.Unemployed, true));

            }).WithStructuralChanges().WithoutBurst().Run();

            // This query runs after the first, so if both components changed in the same frame,
            // listeners see Unemployed true and then false. A CompanionBuildingAssigningComponent
            // change is what clears Unemployed.
            Entities.WithAll<EmployeeTagComponent>().WithChangeFilter<CompanionBuildingAssigningComponent>().ForEach((Entity entity) =>
            {
                EventBus.Dispatch(VisitorNeedsEvents.NEED_STATE_CHANGED, (entity, NeedsEvent.Unemployed, false));

            }).WithStructuralChanges().WithoutBurst().Run();
        }
    }


    public class FoodNeedTrackingSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            // WithAny matches entities holding either tag, while the job system covers only
            // employees. The payload tuple is (entity, need, active).
            Entities.WithAny<VisitorTagComponent, EmployeeTagComponent>().WithChangeFilter<FoodNeedComponent>().ForEach((Entity entity) =>
            {
                EventBus.Dispatch(VisitorNeedsEvents.NEED_STATE_CHANGED, (entity, NeedsEvent.Hungry, true));

            }).WithStructuralChanges().WithoutBurst().Run();

            Entities.WithAny<VisitorTagComponent, EmployeeTagComponent>().WithChangeFilter<GotFoodComponent>().ForEach((Entity entity) =>
            {
                EventBus.Dispatch(VisitorNeedsEvents.NEED_STATE_CHANGED, (entity, NeedsEvent.Hungry, false));

            }).WithStructuralChanges().WithoutBurst().Run();
        }
    }


    public class HousingNeedTrackingSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities.WithAny<VisitorTagComponent, EmployeeTagComponent>().WithChangeFilter<HousingNeedComponent>().ForEach((Entity entity) =>
            {
                EventBus.Dispatch(VisitorNeedsEvents.NEED_STATE_CHANGED, (entity, NeedsEvent.Homeless, true));

            }).WithStructuralChanges().WithoutBurst().Run();

            // Any write to LivingComponent dispatches Homeless false, even while
            // HousingNeedComponent is still on the entity.
            Entities.WithAny<VisitorTagComponent, EmployeeTagComponent>().WithChangeFilter<LivingComponent>().ForEach((Entity entity) =>
            {
                EventBus.Dispatch(VisitorNeedsEvents.NEED_STATE_CHANGED, (entity, NeedsEvent.Homeless, false));

            }).WithStructuralChanges().WithoutBurst().Run();
        }
    }
}

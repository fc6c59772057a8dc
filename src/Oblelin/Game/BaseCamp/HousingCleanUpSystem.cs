/*
 * Clears tenancies whose room entity no longer has a RoomComponent. The tenant loses
 * LivingComponent and gets HousingNeedComponent back, the leftover TenantComponent is stripped,
 * and an employee housing cleanup event is dispatched for each tenant. The system is ordered
 * before the cantina, gym, shop, production and end-of-day happiness systems, so they already see
 * the cleared housing state.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor;
using Oblelin.Game.Visitor.Needs;
using Oblelin.Engine.Events;
using Unity.Collections;
using Unity.Entities;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.BaseCamp.Cantina;

namespace Oblelin.Game.BaseCamp
{
    [UpdateBefore(typeof(CantinaServeFoodSystem))]
    [UpdateBefore(typeof(GymArcadeSystem))]
    [UpdateBefore(typeof(EndOfDayHappinessCalculationSystem))]
    [UpdateBefore(typeof(ShopSellItemsSystem))]
    [UpdateBefore(typeof(CantinaProductionSystem))]
    public partial class HousingCleanUpSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            var ecb = new EntityCommandBuffer(Allocator.Temp);
            Entities.WithoutBurst().WithNone<RoomComponent>().ForEach((Entity entity, ref TenantComponent tenant) =>
            {
                // Reading LivingComponent requires the tenant to still have one; GetComponentData
                // fails otherwise.
                LivingComponent livingComponent = EntityManager.GetComponentData<LivingComponent>(tenant.Tenant);
                ecb.RemoveComponent<LivingComponent>(tenant.Tenant);
                ecb.AddComponent<HousingNeedComponent>(tenant.Tenant);
                ecb.RemoveComponent<TenantComponent>(entity);
                EventBus.Dispatch(VisitorEvents.EMPLOYEE_HOUSING_CLEANUP,tenant.Tenant);
            }).Run();
            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}

/*
 * Runs only on updates where a next-day singleton exists, lowering each spaceship's remaining days
 * by one. A ship that reaches zero sends a leave event for each passenger, releases its landing
 * pad and is destroyed; otherwise the new count is stored. The ordering attributes put these
 * departures ahead of the shop, end-of-day happiness, gym arcade and cantina systems in the same
 * update.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Phase;
using Unity.Entities;

[UpdateBefore(typeof(Oblelin.Game.BaseCamp.ShopSellItemsSystem))]
[UpdateBefore(typeof(Oblelin.Game.Visitor.EndOfDayHappinessCalculationSystem))]
[UpdateBefore(typeof(Oblelin.Game.BaseCamp.GymArcadeSystem))]
[UpdateBefore(typeof(Oblelin.Game.BaseCamp.Cantina.CantinaServeFoodSystem))]
[UpdateBefore(typeof(Oblelin.Game.Building.Cantina.CantinaProductionSystem))]
public class SpaceshipCountDownSystem : SystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();
        RequireSingletonForUpdate<NextDayComponent>();
    }

    protected override void OnUpdate()
    {
        var ecb = ECS.CreateEntityCommandBuffer();
        Entities
            .WithAll<SpaceshipTagComponent>()
            .ForEach((
                Entity entity,
                in RemainingDaysComponent remainingDaysComponent,
                in DynamicBuffer<PassengerComponent> passengers,
                in HasLandingPadComponent landingPadComponent) =>
            {
                // For example, a stored value of 1 becomes 0 and the ship leaves, while 3 becomes
                // 2 and is written back.
                var remainingDays = remainingDaysComponent.Value - 1;
                if(remainingDays <= 0)
                {
                    foreach (var passenger in passengers)
                    {
                        EventBus.Dispatch(VisitorEvents.LEAVE,(passenger.Passenger,ecb));
                    }

                    // Strips the markers the factory put on the pad when the ship landed, so the
                    // pad can again be relocated, destroyed and given another ship.
                    ecb.RemoveComponent<SpaceshipLandedComponent>(landingPadComponent.LandingPad);
                    ecb.RemoveComponent<UnRelocatableTagComponent>(landingPadComponent.LandingPad);
                    ecb.RemoveComponent<UndestructibleTagComponent>(landingPadComponent.LandingPad);
                    ecb.DestroyEntity(entity);
             
                    EventBus.Dispatch(LandingPadEvents.ON_SHIP_LEAVE,entity);
                }
                else
                {
                    ecb.SetComponent(entity,new RemainingDaysComponent{Value = remainingDays});
                }
            })
            .WithoutBurst()
            .WithStructuralChanges()
            .Run();
    }
}

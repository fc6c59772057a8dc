/*
 * Lands a ship on its assigned pad. It links the ship and pad both ways and flags the ship to
 * spawn and play its landing. It locks the pad against relocation and destruction, turns each
 * passenger into a visitor, and announces the landing. It returns the same entity it was given.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Building;
using Oblelin.Game.Visitor.Corporation;
using Unity.Entities;

public static class SpaceshipFactory
{
    public static Entity CreateSpaceship(Entity ship, SpaceshipSpawnData data)
    {
        ECS.Add(ship, new HasLandingPadComponent { LandingPad = data.LandingPad });
        ECS.Add<SpawnComponent>(ship);
        ECS.Add<NeedSpawnOnLoadComponent>(ship);
        ECS.Add<NeedLandComponent>(ship);
        ECS.Add(data.LandingPad, new SpaceshipLandedComponent { Spaceship = ship });
        ECS.Add(data.LandingPad, new UnRelocatableTagComponent());
        ECS.Add(data.LandingPad, new UndestructibleTagComponent());
        
        var passengers = ECS.GetDynamicBuffer<PassengerComponent>(ship);
        // Visitor conversions and merchant slot tags are recorded into this buffer rather than
        // applied at once; merchants are passengers carrying the merchant tag.
        var ecb = ECS.CreateEntityCommandBuffer();
        foreach (var passenger in passengers)
        {
            VisitorGenerator.ConvertFromPassengerToVisitor(passenger.Passenger, ecb);
            if (ECS.EntityManager.HasComponent<MerchantTagComponent>(passenger.Passenger))
            {
                ecb.AddComponent<MerchantNeedSlotTagComponent>(passenger.Passenger);
            }
        }

        EventBus.Dispatch(ShipEvents.SHIP_LANDED,ship);
        return ship;
    }
}

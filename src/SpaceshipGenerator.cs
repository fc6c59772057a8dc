/*
 * Creates each day's incoming spaceships: a random number of visitor ships from the generator
 * config, plus, once merchants are unlocked, one ship for each merchant whose arrival cycle
 * matches today. Ship entities and their components are created at once through the entity
 * manager, while passenger buffer entries go into the caller's command buffer, so those buffers
 * stay empty until it plays back. Each passenger gets a link back to its ship.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Phase;
using Oblelin.Game.Visitor;
using Oblelin.Game.Visitor.Corporation;
using Unity.Entities;
using Engine.GeneralECS.Runtime.Common;

public static class SpaceshipGenerator
{
    public static void GenerateDailyShips(EntityCommandBuffer ecb)
    {
        var config = SingletonScriptableObject<SpaceshipGeneratorConfig>.Instance;
        // Drawn fresh from the configured range on each call; a draw of zero yields no visitor
        // ships that day.
        int generateNum = config.GenerateNum.Random;
        for (int i = 0; i < generateNum; i++)
        {
            GenerateVisitorSpaceship(ecb);
        }
        
        if (GameData.Instance.PersistentData.IsMerchantUnlocked)
        {
            GenerateMerchantSpaceships(ecb);
        }
        
    }

    private static void GenerateVisitorSpaceship(EntityCommandBuffer ecb)
    {
        var config = SingletonScriptableObject<SpaceshipGeneratorConfig>.Instance;
        var ship = ECS.EntityManager.CreateEntity();
        ECS.Add<SaveEntityComponent>(ship);
        ECS.Add<SpaceshipTagComponent>(ship);
        ECS.AddShared(ship, new ZoneComponent{Zone = SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone});
        ECS.AddShared(ship, new AssetReferenceComponent{Reference = config.Prefab});
      
        // Sampled once per ship; the countdown system lowers it daily and sends the ship away when
        // it reaches zero.
        var remainingDays = config.RemainingDays.Random;
        ECS.Add(ship,new RemainingDaysComponent{Value = remainingDays});
        
        EventBus.Dispatch(LandingPadEvents.ON_SHIP_LEAVE,ship);
        
        ECS.AddDynamicBuffer<PassengerComponent>(ship);
        // Drawn per ship, so ships arriving on the same day can differ in size.
        var passengerNum = config.PassengerNum.Random;
        for (int i = 0; i < passengerNum; i++)
        {
            var passenger = VisitorGenerator.GenerateVisitor(true);
            ecb.AppendToBuffer(ship,new PassengerComponent{Passenger = passenger});
            ECS.Add(passenger,new HasSpaceshipComponent{Ship = ship});
        }
    }
    
    private static void GenerateMerchantSpaceships(EntityCommandBuffer ecb)
    {
        var curDay = ECS.GetExistingSystem<DaySystem>().CurrentDay;
        foreach (var merchant in SingletonScriptableObject<VisitorGeneratorConfig>.Instance.MerchantsSpawnPool)
        {
            // A merchant arrives on days whose distance from its offset is a multiple of its
            // cycle; for example, offset 2 and cycle 3 give days 2, 5 and 8.
            if ((curDay - merchant.ArrivalOffset) % merchant.ArrivalCycle != 0)
            {
                continue;
            }

            if (!IsMerchantUnlocked(merchant))
            {
                continue;
            }

            
            var ship = ECS.EntityManager.CreateEntity();
            // Each merchant ship carries exactly one passenger, the merchant entity built from its
            // config.
            var passenger = merchant.CreateEntity();
            ECS.Add<SaveEntityComponent>(ship);
            ECS.Add<SpaceshipTagComponent>(ship);
            ECS.Add<MerchantShipComponent>(ship);
            ECS.AddShared(ship, new ZoneComponent {Zone = SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone});
            ECS.AddShared(ship, new AssetReferenceComponent {Reference = merchant.SpaceShip});
            
            var remainingDays = merchant.RemainingDays.Random;
            ECS.Add(ship, new RemainingDaysComponent{Value = remainingDays});
        
            EventBus.Dispatch(LandingPadEvents.ON_SHIP_LEAVE, ship);
        
            ECS.AddDynamicBuffer<PassengerComponent>(ship);
            ecb.AppendToBuffer(ship,new PassengerComponent{Passenger = passenger});
            ECS.Add(passenger,new HasSpaceshipComponent{Ship = ship});
        }
    }

    private static bool IsMerchantUnlocked(MerchantConfig merchant)
    {
        // Merchants without a corporation are always available. Otherwise the corporation's level
        // must be at least the required reputation, so level 2 against a requirement of 3 keeps
        // the merchant away.
        if (merchant.CorpConfig == null)
        {
            return true;
        }
        
        var corpId = merchant.CorpConfig.Id;
        var corporationSystem = ECS.GetExistingSystem<CorporationSystem>();
        if (corporationSystem.GetCorpLevel(corpId) < merchant.MerchantRequiredReputation)
        {
            return false;
        }

        return true;
    }
}

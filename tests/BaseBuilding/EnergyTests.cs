using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Unity.Entities;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Tests.SaveLoad;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI.WorldMap;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class EnergyTests
    {
        /// <summary>
        /// A building of the zone connected to the headquarters, with the given energy components.
        /// </summary>
        private static Entity Building(params object[] components)
        {
            Entity building = BaseWorld.Em.CreateEntity(typeof(BuildingComponent), typeof(ConnectedBuildingComponent));
            BaseWorld.Em.AddSharedComponentData(building, new ZoneComponent { Zone = BaseWorld.ZoneId });
            foreach (object component in components)
            {
                BaseWorld.Em.AddComponentData(building, component);
            }
            return building;
        }

        /// <summary>
        /// A new game's base camp: the player builds the headquarters, a generator, a battery and
        /// the lab from the build menu; linked to the headquarters, the generator powers the lab,
        /// the battery gives the base its storage, and the day's surplus is stored; the
        /// headquarters' console opens the world map.
        /// </summary>
        [Fact]
        public void TheHeadquartersLinksTheGeneratorBatteryAndLabBuiltFromTheBuildMenu()
        {
            using var game = new PlayedGame();
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).Add(new ItemQuantity(new ConfigId { m_high = 12, m_low = 10 }, 4));
            Entity headquarters = BuildMenu.Build(1, 1, 3f, 5f);
            Entity generator = BuildMenu.Build(2, 1, 7f, 5f);
            Entity battery = BuildMenu.Build(2, 2, 11f, 5f);
            Entity lab = BuildMenu.Build(1, 2, 3f, 11f);

            Assert.True(ECS.Has<ConnectedBuildingComponent>(generator) && ECS.Has<ConnectedBuildingComponent>(battery) && ECS.Has<ConnectedBuildingComponent>(lab));
            Assert.True(ECS.Has<BuildingActiveComponent>(lab));
            Assert.Equal(6, ECS.GetExistingSystem<EnergySystemGroup>().GetEnergyBalance(BaseWorld.ZoneId));
            Assert.Equal(1f, ECS.Get<EnergySupplyRateComponent>(lab).Value);
            Entity zone = ECS.CreateReadOnlyQuery<ZoneEnergyBankComponent>().GetSingletonEntity();
            Assert.Equal(50, ECS.Get<ZoneEnergyBankComponent>(zone).StorageSize);
            BuildMenu.NextDay();

            Assert.Equal(6, ECS.Get<ZoneEnergyBankComponent>(zone).StoredAmount);
            // The headquarters' console opens the world map.
            BuildMenu.Interact<OpenWorldMapInteractionExecutor>(headquarters);
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is WorldMapUI && !UIManager.Instance.IsBusy);
            Assert.IsType<WorldMapUI>(UIManager.Instance.CurrentScreen);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void ShortageIsCoveredFromTheBankUpToWhatItStores()
        {
            using var world = new BaseWorld();
            TestGame.RunFrames(1);
            ECS.Set(world.Zone, new ZoneEnergyBankComponent { StoredAmount = 3, StorageSize = 50 });
            Building(new EnergyProducerComponent { Value = 6 }, new PureEnergyComponent());
            Entity consumer = Building(new EnergyConsumerComponent { Value = 10 });
            TestGame.RunFrames(3);

            Assert.Equal(0.9f, ECS.Get<EnergySupplyRateComponent>(consumer).Value, 3);
        }

        [Fact]
        public void OnlyAConnectedStorageAddsItsCapacityToTheZoneBank()
        {
            using var world = new BaseWorld();
            Entity storage = Building(new EnergyStorageComponent { Value = 50 });
            // A storage that needs a link to the headquarters and has none.
            Entity apart = BaseWorld.Em.CreateEntity(typeof(BuildingComponent), typeof(RequireConnectionToHQComponent), typeof(DisconnectedBuildingComponent), typeof(OccupiedTilesComponent));
            BaseWorld.Em.AddSharedComponentData(apart, new ZoneComponent { Zone = BaseWorld.ZoneId });
            BaseWorld.Em.AddComponentData(apart, new EnergyStorageComponent { Value = 30 });
            TestGame.RunFrames(3);

            Assert.Equal(50, ECS.Get<ZoneEnergyBankComponent>(world.Zone).StorageSize);

            EventBus.Dispatch(BuildingEvents.ON_BEFORE_REMOVED, apart);
            TestGame.RunFrames(1);
            Assert.Equal(50, ECS.Get<ZoneEnergyBankComponent>(world.Zone).StorageSize);
            EventBus.Dispatch(BuildingEvents.ON_BEFORE_REMOVED, storage);
            TestGame.RunFrames(1);
            Assert.Equal(0, ECS.Get<ZoneEnergyBankComponent>(world.Zone).StorageSize);
        }

        [Fact]
        public void RemovingTheProducerTakesItsEnergyOutOfTheZone()
        {
            using var world = new BaseWorld();
            Entity producer = Building(new EnergyProducerComponent { Value = 10 }, new PureEnergyComponent());
            Entity consumer = Building(new EnergyConsumerComponent { Value = 6 });
            TestGame.RunFrames(3);

            EventBus.Dispatch(BuildingEvents.ON_BEFORE_REMOVED, producer);

            Assert.Equal(-6, ECS.GetExistingSystem<EnergySystemGroup>().GetEnergyBalance(BaseWorld.ZoneId));
            Assert.Equal(0f, ECS.Get<EnergySupplyRateComponent>(consumer).Value);
            // With no supply at all the consumer is flagged as short of energy.
            TestGame.RunFrames(1);
            Assert.True(ECS.Has<InsufficientEnergySupplyComponent>(consumer));
        }
    }
}

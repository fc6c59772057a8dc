using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Unity.Entities;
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

        [Fact]
        public void ConnectedProducerAndConsumerGiveTheZoneItsBalanceAndTheConsumerFullSupply()
        {
            using var world = new BaseWorld();
            Building(new EnergyProducerComponent { Value = 10 }, new PureEnergyComponent());
            Entity consumer = Building(new EnergyConsumerComponent { Value = 6 });
            TestGame.RunFrames(3);

            EnergySystemGroup energy = ECS.GetExistingSystem<EnergySystemGroup>();
            Assert.Equal(4, energy.GetEnergyBalance(BaseWorld.ZoneId));
            Assert.Equal(1f, ECS.Get<EnergySupplyRateComponent>(consumer).Value);
            Assert.False(ECS.Has<InsufficientEnergySupplyComponent>(consumer));
            world.AssertNoExceptionFrom("Energy");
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

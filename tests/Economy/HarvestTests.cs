using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Character;
using Oblelin.Game.Harvesting;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Storage;
using Unity.Entities;
using Unity.Mathematics;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class HarvestTests
    {
        private static readonly ConfigId s_zone = ConfigId.CreateNew();

        [Fact]
        public void AHarvestedTreeGivesItsWoodAndLeavesAStumpThatRegrowsDaysLater()
        {
            using var game = new EconomyGame();
            Entity player = Harvester();
            Entity tree = Node("Tree");
            int collected = 0;
            EventBus.AddListener(HarvesterEvents.HARVEST_ITEMS_COLLECTED, items => collected += items.Count);

            Harvest(player, tree);

            Assert.Equal(3, Wood());
            Assert.Equal(1, collected);
            Assert.True(EconomyGame.Entities.HasComponent<StumpStageComponent>(tree));
            Assert.False(EconomyGame.Entities.HasComponent<HarvestableComponent>(tree));
            EconomyGame.NextDay();
            Assert.True(EconomyGame.Entities.HasComponent<StumpStageComponent>(tree));
            EconomyGame.NextDay();
            Assert.False(EconomyGame.Entities.HasComponent<StumpStageComponent>(tree));
            Assert.Equal(0, EconomyGame.Entities.GetComponentData<GrowStageComponent>(tree).Stage);
        }

        [Fact]
        public void AStumpGivesNothing()
        {
            using var game = new EconomyGame();
            Entity player = Harvester();
            Entity tree = Node("Tree");
            Harvest(player, tree);

            Harvest(player, tree);

            Assert.Equal(3, Wood());
        }

        [Fact]
        public void AnIterativeNodeStepsBackAStageAndGrowsBackNextDay()
        {
            using var game = new EconomyGame();
            Entity player = Harvester();
            Entity bush = Node("Bush");

            Harvest(player, bush);

            Assert.Equal(2, Wood());
            Assert.Equal(0, EconomyGame.Entities.GetComponentData<GrowStageComponent>(bush).Stage);
            Assert.True(EconomyGame.Entities.HasComponent<HarvestableComponent>(bush));
            EconomyGame.NextDay();
            Assert.Equal(1, EconomyGame.Entities.GetComponentData<GrowStageComponent>(bush).Stage);
        }

        private static int Wood() => InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(EconomyGame.Item("Wood").Id);

        private static void Harvest(Entity character, Entity node)
        {
            EventBus.Dispatch(HarvesterEvents.HARVEST_INTERACTION_START, new HarvestStartData { Character = character, ResourceNodes = new List<Entity> { node } });
            TestGame.RunFrames(2);
        }

        /// <summary>
        /// The player in the current zone: harvesting rolls its mastery bonuses.
        /// </summary>
        private static Entity Harvester()
        {
            EntityManager entities = EconomyGame.Entities;
            Entity zone = entities.CreateEntity(typeof(CurrentZoneComponent), typeof(MapTerrainData), typeof(MapEntityData));
            entities.AddComponentData(zone, new MapSettingsComponent { MapSize = new int2(64, 64), GridSize = new int2(4, 4) });
            entities.AddSharedComponentData(zone, new ZoneComponent { Zone = s_zone });
            Entity player = entities.CreateEntity(typeof(PlayerCharacterComponent));
            entities.AddComponentObject(player, new CombatStatsComponent());
            return player;
        }

        /// <summary>
        /// A node made from its config as the resource system spawns it, with its spawned object.
        /// </summary>
        private static Entity Node(string config)
        {
            Entity node = EconomyGame.Database<ResourceNodeConfig>(config).CreateEntity();
            EconomyGame.Entities.AddSharedComponentData(node, new ZoneComponent { Zone = s_zone });
            return EconomyGame.Spawned(node);
        }
    }
}

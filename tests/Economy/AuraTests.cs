using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Building;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class AuraTests
    {
        /// <summary>
        /// A new game's base camp: the player builds the shop (the kiosk) from the build menu, then
        /// the fountain from its decoration category beside it; the fountain's quality aura reaches
        /// the kiosk, whose quality gains its share (half the kiosk's own 10).
        /// </summary>
        [Fact]
        public void TheFountainBuiltFromTheBuildMenuRaisesTheQualityOfTheShopInItsAura()
        {
            using var game = new PlayedGame();
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).Add(new ItemQuantity(new ConfigId { m_high = 12, m_low = 10 }, 2));
            Entity kiosk = BuildMenu.Build(1, 5, 3f, 5f);
            Assert.Equal(10, ECS.Get<QualityComponent>(kiosk).Value);

            Entity fountain = BuildMenu.Build(4, 1, 7f, 5f);

            Assert.Equal(15, ECS.Get<QualityComponent>(kiosk).Value);
            Entity aura = Assert.Single(ECS.GetDynamicBuffer<QualityProviderBufferElement>(kiosk).AsNativeArray()).Provider;
            Assert.Equal(fountain, ECS.Get<Parent>(aura).Value);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void RemovingTheAuraBuildingTakesItsQualityBack()
        {
            using var game = new EconomyGame();
            Entity kiosk = Building("Kiosk", new Vector2Int(0, 0));
            Entity fountain = Building("Fountain", new Vector2Int(3, 1));
            TestGame.RunFrames(3);

            EconomyGame.Entities.DestroyEntity(fountain);
            TestGame.RunFrames(3);

            Assert.Equal(0, EconomyGame.Entities.GetBuffer<QualityProviderBufferElement>(kiosk).Length);
            Assert.Equal(10, EconomyGame.Entities.GetComponentData<QualityComponent>(kiosk).Value);
        }

        [Fact]
        public void ReputationGrowsDailyByTheWholeAverageHappiness()
        {
            using var game = new EconomyGame();
            foreach (int happiness in new[] { 3, 4, 4 })
            {
                EconomyGame.Entities.AddComponentData(EconomyGame.Entities.CreateEntity(), new HappinessComponent { Value = happiness });
            }
            var reputation = ECS.GetExistingSystem<GlobalReputationSystem>();

            EconomyGame.NextDay();

            Assert.Equal(3UL, reputation.GlobalReputation);
        }

        /// <summary>
        /// A building made from its config and placed on its tiles, as the placement systems leave it.
        /// </summary>
        private static Entity Building(string config, Vector2Int tile)
        {
            Entity building = EconomyGame.Database<BuildingConfig>(config).CreateEntity();
            EconomyGame.Entities.AddComponentData(building, new Translation { Value = new float3(tile.x + 1, 0, tile.y + 1) });
            EconomyGame.Entities.AddComponentData(building, new OccupiedTilesComponent { OccupiedTiles = new RectInt(tile, new Vector2Int(2, 2)) });
            return building;
        }
    }
}

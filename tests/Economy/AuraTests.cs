using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class AuraTests
    {
        [Fact]
        public void ABuildingInAQualityAuraGainsItsShareOfQuality()
        {
            using var game = new EconomyGame();
            Entity kiosk = Building("Kiosk", new Vector2Int(0, 0));
            TestGame.RunFrames(1);

            var totals = EconomyGame.Listen(BuildingEvents.BUILDING_QUALITY_CHANGED);
            Building("Fountain", new Vector2Int(3, 1));
            TestGame.RunFrames(3);

            Assert.Equal(15, EconomyGame.Entities.GetComponentData<QualityComponent>(kiosk).Value);
            Assert.Single(totals);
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

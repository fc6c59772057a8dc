using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Tests.Economy;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.Ecs
{
    public class RefParameterTests
    {
        /// <summary>
        /// The quality system writes the building's quality through its ref parameter and, still inside
        /// the lambda, broadcasts the base's total read through a query: the ref is the stored component,
        /// so the total already holds the new value.
        /// </summary>
        [Fact]
        public void TheQualityTotalBroadcastInsideTheLambdaCountsTheValueJustWritten()
        {
            using var game = new EconomyGame();
            var totals = EconomyGame.Listen(BuildingEvents.BUILDING_QUALITY_CHANGED);

            Entity kiosk = EconomyGame.Database<BuildingConfig>("Kiosk").CreateEntity();
            EconomyGame.Entities.AddComponent<QualityCalculateComponent>(kiosk);
            TestGame.RunFrames(2);

            Assert.Equal(10, EconomyGame.Entities.GetComponentData<QualityComponent>(kiosk).Value);
            Assert.Equal(new[] { 10 }, totals);
        }
    }
}

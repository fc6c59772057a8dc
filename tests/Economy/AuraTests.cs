using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Combat;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class AuraTests
    {
        /// <summary>
        /// A new game's base camp: the player builds the fountain from the build menu's decoration
        /// category, then the shop (the kiosk) beside it, whose placement shows the arrow from the
        /// fountain's quality aura that reaches it; its quality gains the aura's share (half the
        /// kiosk's own 10). Deleted with the build menu's delete mode, the fountain takes its aura
        /// and that share away.
        /// </summary>
        [Fact]
        public void TheFountainBuiltFromTheBuildMenuRaisesTheQualityOfTheShopInItsAuraUntilItIsDeleted()
        {
            using var game = new PlayedGame();
            Earn.Planks(2);
            Entity fountain = BuildMenu.Build(4, 1, 7f, 5f);
            Entity kiosk = BuildMenu.Build(1, 5, 3f, 5f);

            Assert.Equal(15, ECS.Get<QualityComponent>(kiosk).Value);
            Entity aura = Assert.Single(ECS.GetDynamicBuffer<QualityProviderBufferElement>(kiosk).AsNativeArray()).Provider;
            Assert.Equal(fountain, ECS.Get<Parent>(aura).Value);

            // Hovered in base planning, the kiosk previews the fountain's aura that reaches it; with
            // the mouse moved off the kiosk, the preview goes.
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);
            Camera.main.transform.position = new Vector3(3f, 20f, 5f);
            TestGame.RunFrames(2);
            Assert.True(ECS.Has<PreviewAuraComponent>(aura));
            Camera.main.transform.position = new Vector3(11f, 20f, 11f);
            TestGame.RunFrames(2);
            Assert.False(ECS.Has<PreviewAuraComponent>(aura));
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.Normal);

            EnergyTests.Delete(7f, 5f);
            Assert.False(ECS.EntityManager.Exists(aura));
            Assert.Equal(0, ECS.GetDynamicBuffer<QualityProviderBufferElement>(kiosk).Length);
            Assert.Equal(10, ECS.Get<QualityComponent>(kiosk).Value);
            // The placements and the delete played the buildings' blank construction VFX.
            Assert.DoesNotContain("construction vfx", TestGame.Log);
            PlayedGame.AssertCleanLog();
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
    }
}

using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Building;
using Oblelin.Game.Promotion;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class PromotionTests
    {
        [Fact]
        public void ReachingARanksScoreAndConfirmingPromotesToTheNextRank()
        {
            using var scope = new ProgressionScope();
            GameData game = scope.Initialized<GameData>();
            var unlock = scope.Config<UnlockActionConfig>("Unlock fishing", "m_unlockActionType", UnlockActionType.UnlockGameFeature, "m_gameFeature", GameFeature.Fishing);
            PromotionConfig[] ranks = { Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10, unlock), Rank(scope, "Rank 2", 20) };
            PromotionManager promotions = Promotions(scope, ranks);
            List<PromotionData> ready = scope.Record(PromotionEvents.PROMOTION_PROGRESSION_UPDATED);
            List<PromotionData> completed = scope.Record(PromotionEvents.PROMOTION_COMPLETED);
            Assert.True(promotions.Promotions[0].IsCompleted);
            Assert.Same(ranks[1], promotions.TrackingPromotion.PromotionConfig);

            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(12, Entity.Null);
            Assert.Same(ranks[1], Assert.Single(ready).PromotionConfig);
            promotions.TrackingPromotion.CompletePromotion();

            Assert.Same(ranks[1], Assert.Single(completed).PromotionConfig);
            Assert.Equal(2, promotions.CurrentTrackPromotionIndex);
            Assert.True(promotions.Promotions[2].IsActive);
            Assert.True(game.IsFeatureUnlocked(GameFeature.Fishing));
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        [Fact]
        public void ARankWithAnOpenObjectiveIsNotCompleted()
        {
            using var scope = new ProgressionScope();
            PromotionManager promotions = Promotions(scope, Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10));
            List<PromotionData> completed = scope.Record(PromotionEvents.PROMOTION_COMPLETED);

            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(9, Entity.Null);
            promotions.TrackingPromotion.CompletePromotion();

            Assert.Empty(completed);
            Assert.True(promotions.TrackingPromotion.IsActive);
            Assert.Equal(0f, promotions.TrackingPromotion.GetNormalizedProgress());
        }

        [Fact]
        public void AfterTheLastRankNoRankIsTracked()
        {
            using var scope = new ProgressionScope();
            PromotionManager promotions = Promotions(scope, Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10));

            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(10, Entity.Null);
            promotions.TrackingPromotion.CompletePromotion();

            Assert.Equal(2, promotions.CurrentTrackPromotionIndex);
            Assert.Null(promotions.TrackingPromotion);
            Assert.Same(promotions.Promotions[1], promotions.CurentPromotionLevelData);
            Assert.All(promotions.Promotions, rank => Assert.True(rank.IsCompleted));
        }

        [Fact]
        public void ALoadedActiveRankGoesOnFromItsSavedObjectives()
        {
            using var scope = new ProgressionScope();
            PromotionConfig[] ranks = { Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10, null, 20), Rank(scope, "Rank 2", 30) };
            PromotionManager promotions = Promotions(scope, ranks);
            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(15, Entity.Null);
            PromotionManagerSave save = promotions.SaveData();
            List<PromotionData> ready = scope.Record(PromotionEvents.PROMOTION_PROGRESSION_UPDATED);

            promotions.LoadData(save);

            Assert.Equal(1, promotions.CurrentTrackPromotionIndex);
            Assert.Equal(0.5f, promotions.TrackingPromotion.GetNormalizedProgress());
            Assert.True(promotions.Promotions[0].IsCompleted);
            Assert.False(promotions.Promotions[2].IsActive);
            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(20, Entity.Null);
            Assert.Same(ranks[1], Assert.Single(ready).PromotionConfig);
        }

        /// <summary>
        /// The ranks built from the promotion configuration, as a new game builds them.
        /// </summary>
        private static PromotionManager Promotions(ProgressionScope scope, params PromotionConfig[] ranks)
        {
            var configuration = PromotionSystemConfiguration.Instance;
            List<PromotionConfig> shipped = configuration.PromotionConfigs;
            TestGame.Set(configuration, "m_promotionConfigs", ranks.ToList());
            scope.Undo(() => TestGame.Set(configuration, "m_promotionConfigs", shipped));
            return scope.Fresh<PromotionManager>();
        }

        /// <summary>
        /// A rank with one base-score objective for each score given.
        /// </summary>
        private static PromotionConfig Rank(ProgressionScope scope, string name, int score = 0, ActionConfig reward = null, int secondScore = 0)
        {
            var objectives = new List<PromotionObjectiveConfig>();
            foreach (int required in new[] { score, secondScore }.Where(s => s > 0))
            {
                objectives.Add(scope.Config<BaseScorePromotionObjectiveConfig>($"{name} score {required}", "m_baseScoreRequired", required));
            }
            var rewards = reward == null ? new List<ActionConfig>() : new List<ActionConfig> { reward };
            return scope.Config<PromotionConfig>(name, "m_promotionObjectives", objectives, "m_promotionCompletedActions", rewards);
        }
    }
}

/*
 * Checks rank promotion in two ways. The PlayedGame test walks the shipped ranks through building,
 * the overview and promotion screens, and the apply and confirm buttons. The scope tests swap the
 * configuration's rank list for ranks made by Rank and rebuild PromotionManager through
 * Promotions. Base-score objectives advance on BUILDING_QUALITY_CHANGED, CompletePromotion does
 * nothing while an objective is open, and no rank is tracked once the last rank completes. Save
 * and load keep the tracked index and each objective's state.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Achievements;
using Oblelin.Game.Building;
using Oblelin.Game.Promotion;
using Unity.Entities;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Promotion;
using Oblelin.Tests.Framework;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Game.Item;
using Oblelin.Tests.SaveLoad;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class PromotionTests
    {
        /// <summary>
        /// The shipped ranks: the kiosk the player builds from the build menu raises the base's
        /// score to the second rank's objective; on the promotion screen the player applies and
        /// confirms, which promotes to that rank, runs its completion action (planks to the warehouse)
        /// and completes the promotion's achievement.
        /// </summary>
        [Fact]
        public void TheBasesScoreReachesTheRankAndThePromotionScreenPromotes()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            PromotionManager promotions = PromotionManager.Instance;
            // A new game starts with the first rank completed and the second being tracked.
            Assert.True(promotions.Promotions[0].IsCompleted);
            Assert.Same(promotions.Promotions[1], promotions.TrackingPromotion);
            List<PromotionData> ready = Record(PromotionEvents.PROMOTION_PROGRESSION_UPDATED);
            List<PromotionData> completed = Record(PromotionEvents.PROMOTION_COMPLETED);

            Economy.Earn.Planks(1);
            // Earning one plank alone does not move the tracked rank's progress.
            Assert.Empty(ready);
            BuildMenu.Build(1, 5, 5f, 5f);
            // The warehouse quantity of this item config is read before promotion, so the reward
            // can be checked as a difference.
            int planks = InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(item => item.Config.Id == new ConfigId { m_high = 12, m_low = 10 });
            // Building raises exactly one progress update, and it is for the second rank.
            Assert.Same(promotions.Promotions[1], Assert.Single(ready));
            MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            ((OblelinButton)TestGame.Get(hud.GetComponentInChildren<MenuButtonGroup>(), "m_overviewButton")).OnClick.Invoke();
            // Each screen change is waited out until the UI manager is no longer busy before the
            // next step.
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewEntranceUI && !ui.IsBusy);
            ui.GetComponentInChildren<OverviewMenuUI>().Select(OverviewMenuUI.Category.Promotion);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is PromotionScreenUI && !ui.IsBusy);
            ((OblelinButton)TestGame.Get(TestGame.Get(ui.CurrentScreen, "m_promotionDetailUI"), "m_applyButton")).OnClick.Invoke();
            ((OblelinButton)TestGame.Get(TestGame.Get(ui.CurrentScreen, "m_promotionCompleteComfirmUI"), "m_confirmButton")).OnClick.Invoke();

            Assert.Same(promotions.Promotions[1], Assert.Single(completed));
            Assert.Equal(2, promotions.CurrentTrackPromotionIndex);
            Assert.Same(promotions.Promotions[1], promotions.CurentPromotionLevelData);
            // The completion action added five of the same item config to the warehouse.
            Assert.Equal(planks + 5, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(item => item.Config.Id == new ConfigId { m_high = 12, m_low = 10 }));
            // The promotion reaches the shipped achievement, which the config scene's Steam handler
            // takes on (no Steam client here).
            Assert.True(AchievementManager.Instance.Achievements[new ConfigId { m_high = 33, m_low = 30 }].IsCompleted());
            Assert.Contains("SteamManager not initialized.", TestGame.Log);
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        /// <summary>
        /// Does the same as ProgressionScope.Record, for the PlayedGame test that has no scope.
        /// </summary>
        private static List<T> Record<T>(EventBusEvent<T> e)
        {
            var heard = new List<T>();
            EventBus.AddListener(e, heard.Add);
            return heard;
        }

        [Fact]
        public void ARankWithAnOpenObjectiveIsNotCompleted()
        {
            using var scope = new ProgressionScope();
            // Rank 0 has no objectives; Rank 1 needs a base score of 10.
            PromotionManager promotions = Promotions(scope, Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10));
            List<PromotionData> completed = scope.Record(PromotionEvents.PROMOTION_COMPLETED);

            // A score of 9 falls one short of the only objective.
            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(9, Entity.Null);
            promotions.TrackingPromotion.CompletePromotion();

            Assert.Empty(completed);
            Assert.True(promotions.TrackingPromotion.IsActive);
            // Progress counts met objectives rather than score, so 9 of 10 still reads as 0.
            Assert.Equal(0f, promotions.TrackingPromotion.GetNormalizedProgress());
        }

        [Fact]
        public void AfterTheLastRankNoRankIsTracked()
        {
            using var scope = new ProgressionScope();
            PromotionManager promotions = Promotions(scope, Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10));

            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(10, Entity.Null);
            // A score of 10 meets the objective, so this call completes the last rank.
            promotions.TrackingPromotion.CompletePromotion();

            // The index moves past the end (2 for two ranks), so TrackingPromotion is null while
            // the current level stays on the last rank.
            Assert.Equal(2, promotions.CurrentTrackPromotionIndex);
            Assert.Null(promotions.TrackingPromotion);
            Assert.Same(promotions.Promotions[1], promotions.CurentPromotionLevelData);
            Assert.All(promotions.Promotions, rank => Assert.True(rank.IsCompleted));
        }

        [Fact]
        public void ALoadedActiveRankGoesOnFromItsSavedObjectives()
        {
            using var scope = new ProgressionScope();
            // Rank 1 has two objectives, scores 10 and 20; Rank 2 needs 30.
            PromotionConfig[] ranks = { Rank(scope, "Rank 0"), Rank(scope, "Rank 1", 10, null, 20), Rank(scope, "Rank 2", 30) };
            PromotionManager promotions = Promotions(scope, ranks);
            // A score of 15 meets the 10 objective but not the 20 one.
            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(15, Entity.Null);
            PromotionManagerSave save = promotions.SaveData();
            // Recording starts after the save and before the load, so the later single entry shows
            // the load itself raised no progress update.
            List<PromotionData> ready = scope.Record(PromotionEvents.PROMOTION_PROGRESSION_UPDATED);

            promotions.LoadData(save);

            Assert.Equal(1, promotions.CurrentTrackPromotionIndex);
            // One of two objectives met gives 0.5, restored from the save.
            Assert.Equal(0.5f, promotions.TrackingPromotion.GetNormalizedProgress());
            Assert.True(promotions.Promotions[0].IsCompleted);
            Assert.False(promotions.Promotions[2].IsActive);
            BuildingEvents.BUILDING_QUALITY_CHANGED.Broadcast(20, Entity.Null);
            // Reaching 20 meets the second saved objective and raises one update for that rank.
            Assert.Same(ranks[1], Assert.Single(ready).PromotionConfig);
        }

        /// <summary>
        /// The ranks built from the promotion configuration, as a new game builds them.
        /// </summary>
        private static PromotionManager Promotions(ProgressionScope scope, params PromotionConfig[] ranks)
        {
            var configuration = PromotionSystemConfiguration.Instance;
            List<PromotionConfig> shipped = configuration.PromotionConfigs;
            // The rank list is swapped before the manager is made fresh, so the fresh manager
            // builds the test's ranks. The undo is registered first, so Dispose destroys the
            // manager before it restores the shipped list.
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
            // Zero scores are skipped, so a rank given no score has no objectives. Rank 1 with
            // scores 10 and 20 gets two objectives.
            foreach (int required in new[] { score, secondScore }.Where(s => s > 0))
            {
                objectives.Add(scope.Config<BaseScorePromotionObjectiveConfig>($"{name} score {required}", "m_baseScoreRequired", required));
            }
            // No reward means an empty action list rather than null.
            var rewards = reward == null ? new List<ActionConfig>() : new List<ActionConfig> { reward };
            return scope.Config<PromotionConfig>(name, "m_promotionObjectives", objectives, "m_promotionCompletedActions", rewards);
        }
    }
}

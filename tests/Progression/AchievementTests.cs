/*
 * Checks that the achievement manager turns game events into progress. Each test builds a
 * ProgressionScope and adds its own achievement configs to the object database. It then makes the
 * manager fresh and indexes its Achievements map by config id. Craft achievements follow crafted
 * items, and the every-mastery level achievement follows mastery point broadcasts. A load keeps
 * what the save marked completed and still lists configs the save does not hold.
 */
using System.Collections.Generic;
using Game.General.Scripts.Building.CloningFacility;
using Game.Character.Scripts.Mastery;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game.Achievements;
using Oblelin.Game.Happiness;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class AchievementTests
    {
        [Fact]
        public void CraftingAnItemCompletesTheCraftAchievement()
        {
            using var scope = new ProgressionScope();
            // The sword is an Equipment item, and the craft achievement asks for one crafted item
            // (m_requiredAmount 1).
            var sword = scope.Config<ItemConfig>("Sword", "m_itemType", ItemType.Equipment);
            var craft = scope.Config<CraftAchievementConfig>("Craft", "m_craftAchievementType", CraftAchievementType.CraftItem, "m_requiredAmount", 1);
            scope.Initialized<TelemetrySystem>();
            AchievementManager achievements = scope.Fresh<AchievementManager>();
            // Recording starts after the manager exists, so any completion heard comes from the
            // dispatch below.
            List<AchievementData> completed = scope.Record(AchievementEvents.ACHIEVEMENT_COMPLETED);

            EventBus.Dispatch(ProductionEvents.ON_CRAFTED, new ItemQuantity(sword, 1));

            // Assert.Single fails on zero or on two completions, so the one crafted sword must
            // complete exactly this achievement once.
            Assert.Same(craft, Assert.Single(completed).AchievementConfig);
            Assert.True(achievements.Achievements[craft.Id].IsCompleted());
            // The log check fails the test if any listener logged exception text while handling
            // the event.
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        /// <summary>
        /// The mastery points the jobs hand the player raise its shipped masteries a level each;
        /// the achievement waits until every one of them has reached its level.
        /// </summary>
        [Fact]
        public void TheEveryNonCombatMasteryAchievementWaitsForEveryMastery()
        {
            using var scope = new ProgressionScope();
            using var world = new Npcs.NpcWorld();
            var every = scope.Config<LevelAchievementConfig>("Skills to pay the bills", "m_levelAchievementType", LevelAchievementType.EveryNonCombatMasteryLevel, "m_level", 2);
            AchievementData achievement = scope.Fresh<AchievementManager>().Achievements[every.Id];
            var masteries = ECS.GetObject<NonCombatMastery>(world.Player);
            // The broadcast amount is the total points for level 2 minus the points already held,
            // so each mastery lands exactly on level 2. A mastery already at level 2, such as
            // Production when the loop reaches it, gets a zero amount.
            void Earn(NonCombatMasteryType type) => MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED.Broadcast((world.Player, type, masteries.GetPoints(type, 2) - masteries[type]), world.Player);

            Earn(NonCombatMasteryType.Production);
            Assert.Equal(2, masteries.GetLevel(NonCombatMasteryType.Production));
            // One mastery at level 2 is not enough; the achievement still needs all the others.
            Assert.True(achievement.IsActive());
            foreach (NonCombatMasteryType type in EnumTraits<NonCombatMasteryType>.Values)
            {
                // Checking before each Earn shows the achievement stays active until the last
                // mastery type has been raised.
                Assert.True(achievement.IsActive());
                Earn(type);
            }

            Assert.True(achievement.IsCompleted());
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        [Fact]
        public void ALoadKeepsTheAchievementsItsSaveDoesNotHold()
        {
            using var scope = new ProgressionScope();
            scope.Fresh<TelemetrySystem>();
            var respec = scope.Config<BaseAchievementConfig>("Respec", "m_baseAchievementType", BaseAchievementType.Respec);
            AchievementManager achievements = scope.Fresh<AchievementManager>();
            // The respec completes the first achievement before the save is taken.
            EventBus.Dispatch(CloningEvents.ON_RESPEC);
            AchievementManagerSave save = achievements.SaveData();
            // This config is added after the save, so the save holds no entry for it.
            var later = scope.Config<BaseAchievementConfig>("Respec again", "m_baseAchievementType", BaseAchievementType.Respec);

            achievements.LoadData(save);
            Assert.True(achievements.Achievements[respec.Id].IsCompleted());
            // The load keeps the saved completion and still lists the later config as active.
            Assert.True(achievements.Achievements[later.Id].IsActive());
            achievements.LoadData(default);

            // After loading a default save, the manager holds one entry per achievement config in
            // the database.
            Assert.Equal(ObjectDatabase.Instance.GetObjectsList<AchievementConfig>().Count, achievements.Achievements.Count);
            EventBus.Dispatch(CloningEvents.ON_RESPEC);
            // The later achievement was left active by the default load, so the second respec
            // completes it.
            Assert.True(achievements.Achievements[later.Id].IsCompleted());
        }
    }
}

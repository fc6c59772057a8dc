using System.Collections.Generic;
using Game.General.Scripts.Building.CloningFacility;
using Game.Character.Scripts.Mastery;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game.Achievements;
using Oblelin.Game.Happiness;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class AchievementTests
    {
        [Fact]
        public void TheHappyEmployeesAchievementCountsUpToItsTargetOnce()
        {
            using var scope = new ProgressionScope();
            var happy = scope.Config<BaseAchievementConfig>("Happy crew", "m_baseAchievementType", BaseAchievementType.EmployeesHappy, "m_requiredAmount", 3);
            AchievementData achievement = scope.Fresh<AchievementManager>().Achievements[happy.Id];
            List<AchievementData> completed = scope.Record(AchievementEvents.ACHIEVEMENT_COMPLETED);
            List<(AchievementStatID, int)> stats = scope.Record(AchievementEvents.ACHIEVEMENT_STAT_INCREASED);

            EventBus.Dispatch(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, 2);
            Assert.Equal(2, achievement.CompletionCount);
            Assert.True(achievement.IsActive());
            EventBus.Dispatch(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, 3);
            EventBus.Dispatch(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, 4);

            Assert.True(achievement.IsCompleted());
            Assert.Single(completed);
            Assert.Equal(new[] { (AchievementStatID.HAPPY_EMPLOYEES, 2), (AchievementStatID.HAPPY_EMPLOYEES, 3) }, stats);
        }

        [Fact]
        public void TheEveryNonCombatMasteryAchievementWaitsForEveryMastery()
        {
            using var scope = new ProgressionScope();
            using var world = new Npcs.NpcWorld();
            var every = scope.Config<LevelAchievementConfig>("Skills to pay the bills", "m_levelAchievementType", LevelAchievementType.EveryNonCombatMasteryLevel, "m_level", 5);
            AchievementData achievement = scope.Fresh<AchievementManager>().Achievements[every.Id];
            var masteries = ECS.GetObject<NonCombatMastery>(world.Player);

            masteries.SetLevel(NonCombatMasteryType.Production, 5);
            MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP.Broadcast((world.Player, NonCombatMasteryType.Production, 5), world.Player);
            Assert.True(achievement.IsActive());
            foreach (NonCombatMasteryType type in EnumTraits<NonCombatMasteryType>.Values)
            {
                masteries.SetLevel(type, 5);
            }
            MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP.Broadcast((world.Player, NonCombatMasteryType.Research, 5), world.Player);

            Assert.True(achievement.IsCompleted());
        }

        [Fact]
        public void ALoadKeepsTheAchievementsItsSaveDoesNotHold()
        {
            using var scope = new ProgressionScope();
            scope.Fresh<TelemetrySystem>();
            var respec = scope.Config<BaseAchievementConfig>("Respec", "m_baseAchievementType", BaseAchievementType.Respec);
            AchievementManager achievements = scope.Fresh<AchievementManager>();
            EventBus.Dispatch(CloningEvents.ON_RESPEC);
            AchievementManagerSave save = achievements.SaveData();
            var later = scope.Config<BaseAchievementConfig>("Respec again", "m_baseAchievementType", BaseAchievementType.Respec);

            achievements.LoadData(save);
            Assert.True(achievements.Achievements[respec.Id].IsCompleted());
            Assert.True(achievements.Achievements[later.Id].IsActive());
            achievements.LoadData(default);

            Assert.Equal(ObjectDatabase.Instance.GetObjectsList<AchievementConfig>().Count, achievements.Achievements.Count);
            EventBus.Dispatch(CloningEvents.ON_RESPEC);
            Assert.True(achievements.Achievements[later.Id].IsCompleted());
        }
    }
}

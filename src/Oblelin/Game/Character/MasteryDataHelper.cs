/*
 * Collects mastery progress for the UI from either the weapon mastery component or the non-combat
 * mastery component, and one generic method over IMasteryData handles both. Experience is reported
 * relative to the current level's threshold rather than as a running total.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.UI;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Unity.Entities;

namespace Oblelin.Game.Character
{
    public static partial class MasteryDataHelper
    {
        public static MasteryUIData GetMasteryUIData(Entity entity, WeaponType weaponType)
        {
            var mastery = ECS.EntityManager.GetComponentData<WeaponMastery>(entity);
            return GetMasteryUIData<WeaponType>(mastery, entity, weaponType);
        }

        public static MasteryUIData GetMasteryUIData(Entity entity, NonCombatMasteryType nonCombatMastery)
        {
            var mastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(entity);
            return GetMasteryUIData<NonCombatMasteryType>(mastery, entity, nonCombatMastery);
        }

        public static MasteryUIData GetMasteryUIData<T>(IMasteryData<T> container, Entity entity, T mastery) where T : System.Enum
        {
            GlobalUIConfig.MasteryInfo masteryInfo = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(mastery);

            var currentLevel = container.GetLevel(mastery);
            var currentLevelExp = container.GetPoints(mastery, currentLevel);
            var currentExp = container.GetPoints(mastery);

            var nextLevel = currentLevel + 1;
            var nextLevelExp = container.GetPoints(mastery, nextLevel);

            IReadOnlyDictionary<StatKey, float> bonuses = GetMasteryBonus(entity, mastery);

            // For example, at level 3 with a threshold of 300, a next threshold of 500 and 380
            // total experience, the UI gets 80 of 200 toward the next level.
            return new MasteryUIData(masteryInfo, currentLevel, currentExp - currentLevelExp, nextLevelExp - currentLevelExp, bonuses);
        }
    }
}

/*
 * Tracks one level-based achievement. Its LevelAchievementConfig decides what is checked: the
 * player's level, one weapon mastery, one non-combat mastery, or every mastery of a family
 * reaching the configured Level. The constructor casts the config and subscribes only to the event
 * bus message that matters for that kind, and UnregisterEvents removes exactly that listener. Each
 * handler ignores entities other than GameData's player. It then either compares the reported
 * level directly or reruns RetroactiveCompletionCheck, which reads ECS components for the current
 * state. Progress is reported both through SetCompletionCount and as an ACHIEVEMENT_STAT_INCREASED
 * event carrying a stat ID and a value.
 */
namespace Oblelin.Game.Achievements
{
    using Oblelin.Engine;
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Game.Character;
    using global::Game.Character.Scripts.Level;
    using global::Game.Character.Scripts.Mastery;
    using global::Game.Combat.Scripts.Weapons_New.Weapons;
    using System;
    using Unity.Entities;

    public class LevelAchievementData : AchievementData
    {
        /// <summary>
        /// Same object as the inherited m_achievementConfig, kept under its concrete type so the
        /// level-specific settings can be read without casting again.
        /// </summary>
        private LevelAchievementConfig m_levelAchievementConfig;

        public LevelAchievementData(AchievementConfig achievementConfig)
        {
            // The cast throws InvalidCastException if another config type is passed. Both fields
            // are set before RegisterEvents because the switch there reads
            // m_levelAchievementConfig.
            m_achievementConfig = m_levelAchievementConfig = (LevelAchievementConfig)achievementConfig;
            RegisterEvents();
        }

        /// <summary>
        /// Subscribes one listener chosen by LevelAchievementType. The specific and the "every"
        /// mastery variants share the same event and are told apart in the handler. A type not
        /// listed here registers nothing beyond the base listeners.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            switch (m_levelAchievementConfig.LevelAchievementType)
            {
                case LevelAchievementType.PlayerLevel:
                    EventBus.AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnPlayerLevelChanged);
                    break;
                case LevelAchievementType.CombatMasteryLevel:
                case LevelAchievementType.EveryCombatMasteryLevel:
                    EventBus.AddListener<(Entity, WeaponType, int)>(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, OnWeaponMasteryLevelUp);
                    break;
                case LevelAchievementType.NonCombatMasteryLevel:
                case LevelAchievementType.EveryNonCombatMasteryLevel:
                    EventBus.AddListener<(Entity, NonCombatMasteryType, int)>(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, OnNonCombatMasteryLevelUp);
                    break;
            }
        }

        /// <summary>
        /// Must mirror RegisterEvents case for case, with the same generic argument types, or the
        /// listener added there stays on the bus.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            switch (m_levelAchievementConfig.LevelAchievementType)
            {
                case LevelAchievementType.PlayerLevel:
                    EventBus.RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnPlayerLevelChanged);
                    break;
                case LevelAchievementType.CombatMasteryLevel:
                case LevelAchievementType.EveryCombatMasteryLevel:
                    EventBus.RemoveListener<(Entity, WeaponType, int)>(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, OnWeaponMasteryLevelUp);
                    break;
                case LevelAchievementType.NonCombatMasteryLevel:
                case LevelAchievementType.EveryNonCombatMasteryLevel:
                    EventBus.RemoveListener<(Entity, NonCombatMasteryType, int)>(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, OnNonCombatMasteryLevelUp);
                    break;
            }
        }

        /// <summary>
        /// LEVEL_CHANGED carries only the entity, so the new level is read back from ECS in
        /// CheckPlayerLevel.
        /// </summary>
        private void OnPlayerLevelChanged(Entity playerEntity)
        {
            if (GameData.Instance.PlayerEntity != playerEntity) return;

            CheckPlayerLevel(playerEntity);
        }

        /// <summary>
        /// The event already carries the new level, so the single-weapon variant uses it directly
        /// instead of reading the WeaponMastery component.
        /// </summary>
        private void OnWeaponMasteryLevelUp((Entity playerEntity, WeaponType weaponType, int masteryLevel) args)
        {
            if (GameData.Instance.PlayerEntity != args.playerEntity) return;

            if (m_levelAchievementConfig.LevelAchievementType == LevelAchievementType.CombatMasteryLevel)
            {
                // Level-ups for other weapon types are ignored entirely, so they neither change
                // progress nor send a stat.
                if (args.weaponType == m_levelAchievementConfig.CombatMasteryType)
                {
                    // For example, with Level 10, a reported 7 records completion count 7, and a
                    // reported 10 or more completes the achievement.
                    if (args.masteryLevel >= m_levelAchievementConfig.Level)
                    {
                        CompleteAchievement();
                    }
                    else
                    {
                        SetCompletionCount(args.masteryLevel);
                    }
                    // The stat is sent in both branches, so the stats handler receives the
                    // reported level even after completion.
                    EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (GetAchievementStatID(m_levelAchievementConfig.CombatMasteryType), args.masteryLevel));
                }
            }
            else if (m_levelAchievementConfig.LevelAchievementType == LevelAchievementType.EveryCombatMasteryLevel)
            {
                // Rescanning every weapon type, rather than using args, keeps the count right
                // whichever weapon levelled up.
                RetroactiveCompletionCheck();
            }
        }

        private void OnNonCombatMasteryLevelUp((Entity playerEntity, NonCombatMasteryType nonCombatMasteryType, int masteryLevel) args)
        {
            if (GameData.Instance.PlayerEntity != args.playerEntity) return;

            // As for weapons, the "every" variant rescans all non-combat masteries.
            if (m_levelAchievementConfig.LevelAchievementType == LevelAchievementType.EveryNonCombatMasteryLevel)
            {
                RetroactiveCompletionCheck();
            }
            else if (args.nonCombatMasteryType == m_levelAchievementConfig.NonCombatMasteryType)
            {
                // Same threshold rule as the weapon handler: a level below Level is recorded as
                // progress, and a level at or above it completes the achievement.
                if (args.masteryLevel >= m_levelAchievementConfig.Level)
                {
                    CompleteAchievement();
                }
                else
                {
                    SetCompletionCount(args.masteryLevel);
                }
                EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (GetAchievementStatID(m_levelAchievementConfig.NonCombatMasteryType), args.masteryLevel));
            }
        }

        private void CheckPlayerLevel(Entity playerEntity)
        {
            // Reads the BaseLevelData object attached to the player entity through ECS, builds a
            // BaseLevelData from it, then uses its Level.
            BaseLevelData baseLevelData = new(ECS.GetObject<BaseLevelData>(playerEntity));
            int level = baseLevelData.Level;
            if (level >= m_levelAchievementConfig.Level)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(level);
            }
            // PLAYER_LEVEL is one fixed stat, unlike the mastery stats, which depend on the
            // configured type.
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (AchievementStatID.PLAYER_LEVEL, level));
        }

        /// <summary>
        /// Maps a weapon type to its mastery stat. Any type not listed falls to INVALID_STAT_ID,
        /// which the callers still dispatch.
        /// </summary>
        private AchievementStatID GetAchievementStatID(WeaponType weaponType)
        {
            switch (weaponType)
            {
                case WeaponType.PISTOL:
                    return AchievementStatID.PISTOL_WEAPON_MASTERY_LEVEL;
                case WeaponType.RIFLE:
                    return AchievementStatID.RIFLE_WEAPON_MASTERY_LEVEL;
                case WeaponType.PRECISION:
                    return AchievementStatID.PRECISION_WEAPON_MASTERY_LEVEL;
                case WeaponType.HEAVY:
                    return AchievementStatID.HEAVY_WEAPON_MASTERY_LEVEL;
                case WeaponType.LAUNCHER:
                    return AchievementStatID.LAUNCHER_WEAPON_MASTERY_LEVEL;
                default:
                    return AchievementStatID.INVALID_STAT_ID;
            }
        }

        /// <summary>
        /// Non-combat counterpart of the weapon mapping, with the same INVALID_STAT_ID fallback.
        /// </summary>
        private AchievementStatID GetAchievementStatID(NonCombatMasteryType nonCombatMasteryType)
        {
            switch (nonCombatMasteryType)
            {
                case NonCombatMasteryType.Production:
                    return AchievementStatID.PRODUCTION_MASTERY_LEVEL;
                case NonCombatMasteryType.Research:
                    return AchievementStatID.RESEARCH_MASTERY_LEVEL;
                case NonCombatMasteryType.Extraction:
                    return AchievementStatID.EXTRACTION_MASTERY_LEVEL;
                case NonCombatMasteryType.Gathering:
                    return AchievementStatID.GATHERING_MASTERY_LEVEL;
                case NonCombatMasteryType.Service:
                    return AchievementStatID.SERVICE_MASTERY_LEVEL;
                default:
                    return AchievementStatID.INVALID_STAT_ID;
            }
        }

        /// <summary>
        /// Reads the current level from the player's WeaponMastery component rather than from an
        /// event payload.
        /// </summary>
        private void CheckCombatMasteryLevel(Entity playerEntity)
        {
            WeaponMastery weaponMastery = ECS.EntityManager.GetComponentData<WeaponMastery>(playerEntity);

            int masteryLevel = weaponMastery.GetLevel(m_levelAchievementConfig.CombatMasteryType);
            if (masteryLevel >= m_levelAchievementConfig.Level)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(masteryLevel);
            }
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (GetAchievementStatID(m_levelAchievementConfig.CombatMasteryType), masteryLevel));
        }

        private void CheckEveryCombatMasteryLevel(Entity playerEntity)
        {
            WeaponMastery weaponMastery = ECS.EntityManager.GetComponentData<WeaponMastery>(playerEntity);

            // The loop casts each index to WeaponType, so it relies on the enum values running
            // consecutively from 0 to Length - 1.
            int numberOfWeaponMasteryTypes = Enum.GetValues(typeof(WeaponType)).Length;
            int numberOfWeaponsMasteredToLevel = 0;
            // Starts at 1, so enum value 0 is never counted; with 6 enum values, indices 1 to 5
            // are checked.
            for (int i = 1; i < numberOfWeaponMasteryTypes; i++)
            {
                int masteryLevel = weaponMastery.GetLevel((WeaponType)i);
                if (masteryLevel >= m_levelAchievementConfig.Level)
                {
                    ++numberOfWeaponsMasteredToLevel;
                }
            }

            // Progress is the number of weapon types at or above Level, and it is set before the
            // completion check.
            SetCompletionCount(numberOfWeaponsMasteredToLevel);
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (AchievementStatID.WEAPONS_EXPERT_PROGRESS, numberOfWeaponsMasteredToLevel));

            // The + 1 accounts for the skipped value 0. With 6 enum values, completion needs all 5
            // counted types, since 5 + 1 >= 6 while 4 + 1 is not.
            if (numberOfWeaponsMasteredToLevel + 1 >= numberOfWeaponMasteryTypes)
            {
                CompleteAchievement();
            }
        }

        private void CheckNonCombatMasteryLevel(Entity playerEntity)
        {
            NonCombatMastery nonCombatMastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(playerEntity);
            int masteryLevel = nonCombatMastery.GetLevel(m_levelAchievementConfig.NonCombatMasteryType);
            if (masteryLevel >= m_levelAchievementConfig.Level)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(masteryLevel);
            }
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (GetAchievementStatID(m_levelAchievementConfig.NonCombatMasteryType), masteryLevel));
        }

        private void CheckEveryNonCombatMasteryLevel(Entity playerEntity)
        {
            NonCombatMastery nonCombatMastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(playerEntity);

            int numberOfNonCombatMasteryTypes = Enum.GetValues(typeof(NonCombatMasteryType)).Length;
            int numberOfNonCombatMasteriesMasteredToLevel = 0;
            // Unlike the weapon loop, this one starts at 0, so every NonCombatMasteryType value is
            // counted, again assuming consecutive values from 0.
            for (int i = 0; i < numberOfNonCombatMasteryTypes; i++)
            {
                int masteryLevel = nonCombatMastery.GetLevel((NonCombatMasteryType)i);
                if (masteryLevel >= m_levelAchievementConfig.Level)
                {
                    ++numberOfNonCombatMasteriesMasteredToLevel;
                }
            }

            SetCompletionCount(numberOfNonCombatMasteriesMasteredToLevel);
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (AchievementStatID.SKILLS_TO_PAY_THE_BILLS_PROGRESS, numberOfNonCombatMasteriesMasteredToLevel));

            // Completes only when every non-combat type has reached Level; with 5 enum values, a
            // count of 4 leaves it incomplete.
            if (numberOfNonCombatMasteriesMasteredToLevel >= numberOfNonCombatMasteryTypes)
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Dispatches to the check for the configured type using GameData's current player entity.
        /// The two "every" mastery handlers also call this on each matching level-up event.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            Entity playerEntity = GameData.Instance.PlayerEntity;

            switch (m_levelAchievementConfig.LevelAchievementType)
            {
                case LevelAchievementType.PlayerLevel:
                    {
                        CheckPlayerLevel(playerEntity);
                        break;
                    }
                case LevelAchievementType.CombatMasteryLevel:
                    {
                        CheckCombatMasteryLevel(playerEntity);
                        break;
                    }
                case LevelAchievementType.NonCombatMasteryLevel:
                    {
                        CheckNonCombatMasteryLevel(playerEntity);
                        break;
                    }
                case LevelAchievementType.EveryCombatMasteryLevel:
                    {
                        CheckEveryCombatMasteryLevel(playerEntity);
                        break;
                    }
                case LevelAchievementType.EveryNonCombatMasteryLevel:
                    {
                        CheckEveryNonCombatMasteryLevel(playerEntity);
                        break;
                    }
            }
        }
    }
}

/*
 * Keeps a snapshot of the player's weapon mastery, non-combat mastery and level data, so mastery
 * gained since the last day change can be measured. Init creates the single instance with default
 * objects, and its constructor subscribes to the after-next-day event, which replaces all three
 * snapshots with copies of the player's current components. Refresh does the same on demand.
 * GetEndOfDayPlayerMasteryIncrease compares the live components with the snapshot.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Unity.Entities;
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    public class DayCache
    {
        /// <summary>
        /// Reads the player's component only while the field is null; Init fills the field with a
        /// default instance, so this returns defaults until the first day change or Refresh.
        /// </summary>
        public static BaseLevelData LevelData
        {
            get
            {
                if (m_instance.m_levelData == null)
                {
                    Entity player =
                        ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
                    m_instance.m_levelData =
                        new BaseLevelData(ECS.EntityManager.GetComponentData<BaseLevelData>(player));
                }

                return m_instance.m_levelData;
            }
        }

        public static WeaponMastery WeaponMastery
        {
            get
            {
                if (m_instance.m_weaponMastery == null)
                {
                    Entity player =
                        ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
                    m_instance.m_weaponMastery =
                        ECS.EntityManager.GetComponentData<WeaponMastery>(player);
                }

                return m_instance.m_weaponMastery;
            }
        }

        public static NonCombatMastery NonCombatMastery
        {
            get
            {
                if (m_instance.m_nonCombatMastery == null)
                {
                    Entity player =
                        ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
                    m_instance.m_nonCombatMastery =
                        ECS.EntityManager.GetComponentData<NonCombatMastery>(player);
                }

                return m_instance.m_nonCombatMastery;
            }
        }

        /// <summary>
        /// Unity calls this after the first scene loads by default; every static member
        /// dereferences m_instance, so using one earlier throws NullReferenceException.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Init()
        {
            m_instance = new DayCache();
            m_instance.m_levelData = new BaseLevelData();
            m_instance.m_weaponMastery = new WeaponMastery();
            m_instance.m_nonCombatMastery = new NonCombatMastery();
        }

        private DayCache()
        {
            EventBus.AddListener(PhaseEvents.AFTER_NEXT_DAY, AfterNextDay);
        }

        private void AfterNextDay()
        {
            UpdateData();
        }

        /// <summary>
        /// Stores copies rather than the components themselves, so later changes on the player do
        /// not alter the snapshot.
        /// </summary>
        private void UpdateData()
        {
            Entity player = Singleton<GameData>.Instance.PlayerEntity;
            WeaponMastery weaponMastery = ECS.EntityManager.GetComponentData<WeaponMastery>(player);
            m_weaponMastery = new WeaponMastery(weaponMastery);
            NonCombatMastery nonCombatMastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(player);
            m_nonCombatMastery = new NonCombatMastery(nonCombatMastery);
            BaseLevelData levelData = ECS.GetObject<BaseLevelData>(player);
            m_levelData = new BaseLevelData(levelData);
        }

        /// <summary>
        /// Adds up, over every non-combat type and weapon type, the live points minus the snapshot
        /// points, then floors the total; gains of 2.6 and 1.7 give 4. Losses can make the result
        /// negative.
        /// </summary>
        public static int GetEndOfDayPlayerMasteryIncrease()
        {
            Entity player =
                ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
            NonCombatMastery nonCombatMastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(player);
            WeaponMastery weaponMastery = ECS.EntityManager.GetComponentData<WeaponMastery>(player);

            float amount = 0;

            foreach (NonCombatMasteryType masteryType in System.Enum.GetValues(typeof(NonCombatMasteryType)))
            {
                // Here the name refers to the static snapshot property, not to the local live
                // component.
                float oldPoints = NonCombatMastery.GetPoints(masteryType);
                float newPoints = nonCombatMastery.GetPoints(masteryType);
                amount += newPoints - oldPoints;
            }

            foreach (WeaponType weapon in System.Enum.GetValues(typeof(WeaponType)))
            {
                float oldPoints = WeaponMastery.GetPoints(weapon);
                float newPoints = weaponMastery.GetPoints(weapon);
                amount += newPoints - oldPoints;
            }

            return Mathf.FloorToInt(amount);
        }

        /// <summary>
        /// Takes a new snapshot right away instead of waiting for the next day change.
        /// </summary>
        public static void Refresh()
        {
            m_instance.UpdateData();
        }

        private static DayCache m_instance;

        private WeaponMastery m_weaponMastery;
        private NonCombatMastery m_nonCombatMastery;
        private BaseLevelData m_levelData;
    }
}

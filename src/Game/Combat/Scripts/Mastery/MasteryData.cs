/*
 * Tracks, for one owning character, how much damage each weapon type did to each target, and turns
 * that into weapon mastery when a target dies. RegisterDamage keeps running totals per target and
 * weapon type. DamageableDeath works out the experience the dead character is worth from its level
 * and splits it by each weapon type's share of the damage. It then broadcasts one event per weapon
 * type, adds the points to WeaponToPointsRegistry and drops the target.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using UnityEngine;

namespace Game.Combat.Scripts.Mastery
{
    using global::General.DataStructures;

    public class MasteryData
    {
        /// <summary>
        /// The outer key is the damaged target and the inner map holds the running damage total per
        /// weapon type; both levels are created on the first hit.
        /// </summary>
        private Dictionary<BaseDamageable, Dictionary<WeaponType, float>> m_damageableToDamageRegistry;
        private Entity m_ownerEntity;
        public Dictionary<WeaponType, float> WeaponToPointsRegistry { get; private set; }

        public MasteryData(Entity ownerEntity)
        {
            m_ownerEntity = ownerEntity;
            WeaponToPointsRegistry = new Dictionary<WeaponType, float>();
            m_damageableToDamageRegistry = new Dictionary<BaseDamageable, Dictionary<WeaponType, float>>();
        }

        public void RegisterDamage(BaseDamageable damageable, WeaponType weaponType, float damage)
        {
            Dictionary<WeaponType, float> damages;
            if (m_damageableToDamageRegistry.ContainsKey(damageable))
            {
                damages = m_damageableToDamageRegistry[damageable];
            }
            else
            {
                damages = new Dictionary<WeaponType, float>();
                m_damageableToDamageRegistry[damageable] = damages;
            }

            if (!damages.ContainsKey(weaponType))
            {
                damages[weaponType] = 0;
            }

            damages[weaponType] += damage;
        }

        public void DamageableDeath(BaseDamageable damageable)
        {
            if (!m_damageableToDamageRegistry.ContainsKey(damageable))
            {
                return;
            }

            BaseCharacterLogic character = Map<BaseDamageable, BaseCharacterLogic>.Get(damageable);
            BaseLevelData level = character.LevelData;
            // The value grows as a power of the dead character's level. For example, MasteryA 50,
            // Level 4 and MasteryB 2 give 50·4² = 800.
            float expToDivideByWeaponTypeDamage = level.MasteryA * Mathf.Pow(level.Level, level.MasteryB);

            Dictionary<WeaponType, float> weaponDamages = m_damageableToDamageRegistry[damageable];

            float totalWeaponDamages = 0;

            foreach (KeyValuePair<WeaponType, float> pair in weaponDamages)
            {
                totalWeaponDamages += pair.Value;
            }

            // Guards the division below, so a target with no recorded damage gives no mastery.
            if (totalWeaponDamages <= 0)
            {
                return;
            }

            float percentMultiplier = new CombatStatsDataProvider(character.CombatStats).GetWeaponsMasteryXPMultiplier();
            
            foreach (KeyValuePair<WeaponType, float> pair in weaponDamages)
            {
                // Example: from 800, with 30 damage by one weapon type and 10 by another, the
                // first type's share is 0.75 and earns 600, and the second earns 200.
                float damagePercent = pair.Value / totalWeaponDamages;
                float mastery = expToDivideByWeaponTypeDamage * damagePercent;
                
                // The event carries the amount scaled by the character's mastery XP multiplier,
                // while the registry below adds the unscaled mastery.
                float percentage = mastery * percentMultiplier;
                
                WeaponType type = pair.Key;
                var args = (m_ownerEntity, type, percentage);
                EventBus.Broadcast(MasteryEvents.COMBAT_TIME_WEAPON_MASTERY_RECEIVED, args, m_ownerEntity);
                if (WeaponToPointsRegistry.ContainsKey(pair.Key))
                {
                    WeaponToPointsRegistry[pair.Key] += mastery;
                }
                else
                {
                    WeaponToPointsRegistry[pair.Key] = mastery;
                }
            }
            // Once the entry is removed, a repeated death report for the same target returns early
            // and awards nothing more.
            m_damageableToDamageRegistry.Remove(damageable);
        }
    }
}

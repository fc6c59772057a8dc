/*
 * Holds a character's base combat and movement numbers as serialized fields set in the Unity
 * inspector. Virtual read-only properties expose them so subclasses can derive or modify the
 * values.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class BaseCharacterStats : MonoBehaviour
    {
        [SerializeField, Min(0)] float m_attackDamage;
        [SerializeField, Min(0)] float m_armor;
        [SerializeField, Min(0)] float m_energy;
        [SerializeField, Min(0)] float m_energyRegeneration;
        /// <summary>
        /// Min and Range only clamp values in the inspector; this one is a chance from 0 to 1.
        /// </summary>
        [SerializeField, Min(0), Range(0, 1)] float m_criticalHitChance;
        [SerializeField, Min(0)] float m_criticalHitDamage;
        [SerializeField, Min(0)] float m_health = 100;
        /// <summary>
        /// The floor of 0.001 keeps the speed multiplier positive when it is edited in the
        /// inspector.
        /// </summary>
        [SerializeField, Min(0.001f)] float m_movementSpeedMultiplier = 1;

        public virtual float Health => m_health;
        public virtual float AttackDamage => m_attackDamage;
        public virtual float Armor => m_armor;
        public virtual float Energy => m_energy;
        public virtual float EnergyRegeneration => m_energyRegeneration;
        public virtual float CriticalHitChance => m_criticalHitChance;
        public virtual float CriticalHitDamage => m_criticalHitDamage;
        public virtual float MovementSpeedMultiplier => m_movementSpeedMultiplier;
    }
}

/*
 * Singleton asset holding a regeneration cooldown, kept non-negative in the Inspector, and
 * status-effect flags that start as DEBUFF. Both static getters read through Instance.
 */
using System;
using UnityEngine;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New
{
    public class GlobalHealthRegenerationConfig : SingletonScriptableObject<GlobalHealthRegenerationConfig>
    {
        [SerializeField, Min(0)]
        private float m_cooldown;

        [SerializeField]
        private StatusEffectType m_flags = StatusEffectType.DEBUFF;

        public static float Cooldown => Instance.m_cooldown;

        public static StatusEffectType Flags => Instance.m_flags;
    }
}

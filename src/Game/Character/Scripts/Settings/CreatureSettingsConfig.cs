/*
 * Creature settings asset that adds a damage LayerMask and a matching TargetBitMask to the shared
 * targeting and interaction settings.
 */
using Game.Character.Scripts.Settings.Base;
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Game.Character.Scripts.Settings
{
    [CreateAssetMenu(fileName = "CreatureSettingsConfig", menuName = @"Characters/Settings/CreatureSettingsConfig", order = 0)]
    public class CreatureSettingsConfig : BaseSettingsConfig
    {
        /// <summary>
        /// Same pairing as in the base class: a physics layer mask and an engine bitmask for
        /// damage, exposed side by side.
        /// </summary>
        [SerializeField] private LayerMask m_damageLayerMask;
        [SerializeField] private TargetBitMask m_damageBitMask;

        public LayerMask DamageLayerMask => m_damageLayerMask;
        public TargetBitMask DamageBitMask => m_damageBitMask;
    }
}

/*
 * Abstract settings asset shared by character types. It holds layer masks and target bitmasks for
 * targets, own targets and interaction, a flag for custom damage text ranges, and X and Y damage
 * text ranges. Only the subclasses can be created as assets; they add type-specific masks.
 */
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Game.Character.Scripts.Settings.Base
{
    public abstract class BaseSettingsConfig : ScriptableObject
    {
        /// <summary>
        /// Targets and own targets are each described twice, once as a physics LayerMask and once
        /// as the engine's TargetBitMask, so the two must be kept in agreement when edited.
        /// </summary>
        [SerializeField] private LayerMask m_targetLayerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        [SerializeField] private LayerMask m_ownTargetLayerMask;
        [SerializeField] private TargetBitMask m_ownTargetBitMask;
        [SerializeField] private LayerMask m_interactionLayerMask;
        [SerializeField] private bool m_isCustomDamageTextRange;
        /// <summary>
        /// Both ranges default to -30 to 30 and sit beside the IsCustomDamageTextRange flag.
        /// </summary>
        [SerializeField] private RangeFloat m_damageTextRangeX = new RangeFloat(-30,30);
        [SerializeField] private RangeFloat m_damageTextRangeY = new RangeFloat(-30,30);

        public LayerMask TargetLayerMask => m_targetLayerMask;
        public TargetBitMask TargetBitMask => m_targetBitMask;
        public LayerMask OwnTargetLayerMask => m_ownTargetLayerMask;
        public TargetBitMask OwnTargetBitMask => m_ownTargetBitMask;
        public LayerMask InteractionLayerMask => m_interactionLayerMask;
        public bool IsCustomDamageTextRange => m_isCustomDamageTextRange;
        public RangeFloat DamageTextRangeX => m_damageTextRangeX;
        public RangeFloat DamageTextRangeY => m_damageTextRangeY;
    }
}

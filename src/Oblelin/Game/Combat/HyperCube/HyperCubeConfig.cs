/*
 * A ScriptableObject asset of tuning values for a two-phase boss, extending AICharacterConfig with
 * health, timing, trail, arena and ripple-attack settings. Each serialized field is read through a
 * matching read-only property. In the editor, OnValidate keeps the two ripple warning arrays at
 * RIPPLE_ATTACK_ROUND entries.
 */
using Oblelin.Game.AI;
using System;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    /// <summary>
    /// Adds an entry under Characters/HyperCube in the editor's Create menu, so designers can make
    /// new instances of this asset.
    /// </summary>
    [CreateAssetMenu(fileName = "HyperCubeConfig", menuName = "Characters/HyperCube/HyperCubeConfig")]
    public class HyperCubeConfig : AICharacterConfig
    {
        [SerializeField, Header("General")] HyperCubeSkillConfig m_skillConfig;
        [SerializeField] HyperCubeSfxConfig m_soundConfig;
        /// <summary>
        /// Paired by index with m_maxRippleWarningRange; OnValidate holds both at
        /// RIPPLE_ATTACK_ROUND entries.
        /// </summary>
        [SerializeField] float[] m_minRippleWarningRange;
        [SerializeField] float[] m_maxRippleWarningRange;
        [SerializeField] float m_smashGroundWarningSize;
        
        /// <summary>
        /// These return the array reference, not a copy, so a caller that writes into it changes
        /// the values held by the asset.
        /// </summary>
        public float[] MinRippleWarningRange => m_minRippleWarningRange;
        public float[] MaxRippleWarningRange => m_maxRippleWarningRange;
        public float SmashGroundWarningSize => m_smashGroundWarningSize;
        public float SmashGroundWarningLifetime => m_smashGroundWarningLifetime;
        public float SmashGroundWarningYPos => m_smashGroundWarningYPos;
        public HyperCubeSkillConfig SkillConfig => m_skillConfig;
        public HyperCubeSfxConfig SoundConfig => m_soundConfig;
        public float Phase1Health => m_phase1Health;
        public float UpperArmsHeight => m_upperArmsHeight;
        public float ArmAttackDuration => m_armAttackDuration;
        public float Phase2Health => m_phase2Health;
        public float TrailDelay => m_trailDelay;
        public float ArenaRadius => m_arenaRadius;
        public float DamageCooldown => m_damageCooldown;
        public bool PersistentTrails => m_persistentTrails;
        public float MinTrailDelay => m_minTrailDelay;
        public float MaxTrailDelay => m_maxTrailDelay;
        public int MinTrailCount => m_minTrailCount;
        public int MaxTrailCount => m_maxTrailCount;
        /// <summary>
        /// Reads m_phase2ArmDamageCoolDown, which is a separate value from DamageCooldown.
        /// </summary>
        public float Phase2DamageCoolDown => m_phase2ArmDamageCoolDown;
        public float RippleAttackMinRange => m_rippleAttackMinRange;
        public float RippleAttackMiddleRange => m_rippleAttackMiddleRange;
        public float RippleAttackMaxRange => m_rippleAttackMaxRange;
        public float HyperCubeNearbyRange => m_hyperCubeNearbyRange;
        public float SwipeIndicatorShowTime => m_swipeIndicatorShowTime;

        /// <summary>
        /// Initializers only set the defaults for a newly created asset; values already serialized
        /// in an asset take precedence.
        /// </summary>
        [SerializeField, Header("Phase 1")] float m_phase1Health = 300f;
        [SerializeField] float m_upperArmsHeight = 20f;
        [SerializeField] float m_armAttackDuration = 0.5f;

        [SerializeField, Header("Phase 2")] float m_phase2Health = 500f;
        [SerializeField] float m_trailDelay = 1f;
        [SerializeField] float m_arenaRadius = 7f;
        [SerializeField] float m_damageCooldown = 1f;
        [SerializeField] bool m_persistentTrails = true;
        [SerializeField] float m_minTrailDelay = 2f;
        [SerializeField] float m_maxTrailDelay = 4f;
        [SerializeField] int m_minTrailCount = 3;
        [SerializeField] int m_maxTrailCount = 4;
        [SerializeField] float m_smashGroundWarningLifetime = 1f;
        [SerializeField] float m_smashGroundWarningYPos = 0.2f;
        [SerializeField] float m_phase2ArmDamageCoolDown = 1f;
        /// <summary>
        /// A const is not serialized, so the inspector cannot change the array length that
        /// OnValidate enforces.
        /// </summary>
        const int RIPPLE_ATTACK_ROUND = 4;
        /// <summary>
        /// With no initializer, these ranges and the two values below start at 0 in a new asset.
        /// </summary>
        [SerializeField] float m_rippleAttackMinRange;
        [SerializeField] float m_rippleAttackMiddleRange;
        [SerializeField] float m_rippleAttackMaxRange;
        [SerializeField] float m_hyperCubeNearbyRange;
        [SerializeField] float m_swipeIndicatorShowTime;

        /// <remarks>
        /// This is called when the script is loaded or a value is changed in the inspector. Called
        /// in the editor only.
        /// </remarks>
        private void OnValidate()
        {
            // Keep our arrays' size at RIPPLE_ATTACK_ROUND at all times
        
            if (m_minRippleWarningRange.Length != RIPPLE_ATTACK_ROUND || 
                m_maxRippleWarningRange.Length != RIPPLE_ATTACK_ROUND)
            {
                // Both arrays are resized whenever either one is the wrong length. Extra entries
                // are dropped, and new ones are added as 0: a 2-entry array becomes {a, b, 0, 0}.
                Array.Resize(ref m_minRippleWarningRange, RIPPLE_ATTACK_ROUND);
                Array.Resize(ref m_maxRippleWarningRange, RIPPLE_ATTACK_ROUND);
            }
        }
    }
}

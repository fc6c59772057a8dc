/*
 * Unity asset for the poison-ignite skill: the damage dealer, the search radius and angle,
 * scanning and explosion feedback, and the layer and target filters. Create builds the runtime
 * skill.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "IgnitePoisonActiveSkillConfig", menuName = "Skills/Active/IgnitePoisonActiveSkillConfig", order = 0)]
    public class IgnitePoisonActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;
        /// <summary>
        /// Search radius, clamped in the inspector to non-negative values.
        /// </summary>
        [SerializeField, Min(0)]
        private float m_searchRadius = 1f;
        /// <summary>
        /// Search width in degrees, from 0 to 360; the default of 360 searches all around the
        /// owner.
        /// </summary>
        [Range(0, 360)]
        [SerializeField]
        private float m_searchAngle = 360f;
        /// <summary>
        /// Played on every Execute with no validity check, unlike the explosion effect, which may
        /// be left unset.
        /// </summary>
        [SerializeField]
        private SelfManagedVfx m_scanningVfx;
        [SerializeField]
        private AK.Wwise.Event m_scanningEvent;
        /// <summary>
        /// Its IsValid flag decides whether the pool is pre-filled and whether explosions show a
        /// visual.
        /// </summary>
        [SerializeField]
        private SelfManagedVfxNullable m_explosionVisualEffect;
        [SerializeField]
        private AK.Wwise.Event m_explosionEvent;
        [SerializeField]
        private LayerMask m_skillLayers;
        [SerializeField]
        private TargetBitMask m_skillTargetMask;
        
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public SelfManagedVfx ScanningVfx => m_scanningVfx;
        public AK.Wwise.Event ScanningEvent => m_scanningEvent;
        public SelfManagedVfxNullable ExplosionVisualEffect => m_explosionVisualEffect;
        public AK.Wwise.Event ExplosionEvent => m_explosionEvent;
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        public float SearchRadius => m_searchRadius;
        public float SearchAngle => m_searchAngle;

        public override BaseSkill Create()
        {
            return new IgnitePoisonActiveSkill(this);
        }
    }
}

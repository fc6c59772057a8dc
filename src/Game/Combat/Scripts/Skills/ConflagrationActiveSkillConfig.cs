/*
 * Designer-edited asset that holds the pooled prefabs, damage dealer, timings, search radius,
 * masks and scan feedback that ConflagrationActiveSkill reads. Create builds the skill from this
 * asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "ConflagrationActiveSkillConfig",
        menuName = "Skills/Active/ConflagrationActiveSkillConfig")]
    public class ConflagrationActiveSkillConfig : BaseActiveSkillConfig
    {
        public FireAreaComponent FireModel => m_fireModel;
        public FireAreaDetector OverlapDetector => m_overlapDetector;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        /// <summary>
        /// Length of the detection phase; the skill runs SkillDuration + FireLifetime seconds in
        /// total.
        /// </summary>
        public float SkillDuration => m_skillDuration;
        /// <summary>
        /// Seconds between damage ticks.
        /// </summary>
        public float DamageRate => m_damageRate;
        /// <summary>
        /// Lifetime given to each fire area; it is also the tail of the skill timer after detection
        /// stops.
        /// </summary>
        public float FireLifetime => m_fireLifetime;
        /// <summary>
        /// Radius of the sphere scanned around the owner on Execute.
        /// </summary>
        public float SearchRadius => m_searchRadius;
        /// <summary>
        /// The skill copies this mask and TargetMask onto itself in AfterCreated.
        /// </summary>
        public LayerMask LayerMask => m_layerMask;
        public TargetBitMask TargetMask => m_targetMask;
        /// <summary>
        /// Played from a pool at the owner's position when the skill starts.
        /// </summary>
        public SelfManagedVfx ScanningVfx => m_scanningVfx;
        public AK.Wwise.Event ScanningEvent => m_scanningEvent;

        [SerializeField] private FireAreaComponent m_fireModel;
        [SerializeField] private FireAreaDetector m_overlapDetector;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private float m_skillDuration;
        [SerializeField] private float m_damageRate;
        [SerializeField] private float m_fireLifetime;
        [SerializeField] private float m_searchRadius;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private TargetBitMask m_targetMask;
        [SerializeField] private SelfManagedVfx m_scanningVfx;
        [SerializeField] private AK.Wwise.Event m_scanningEvent;

        public override BaseSkill Create()
        {
            return new ConflagrationActiveSkill(this);
        }
    }
}

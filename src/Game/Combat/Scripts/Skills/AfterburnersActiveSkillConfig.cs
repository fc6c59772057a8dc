/*
 * Unity asset with the afterburner tuning: the fire area and detector prefabs, two damage dealer
 * configs, the start and end sound events, the timings and the masks. Create builds the runtime
 * skill bound to this asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "AfterburnersActiveSkillConfig", menuName = "Skills/Active/AfterburnersActiveSkillConfig", order = 0)]
    public class AfterburnersActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField]
        private FireAreaComponent m_fireModel;
        [SerializeField]
        private FireAreaDetector m_overlapDetector;
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;
        /// <summary>
        /// Dealer applied once to the owner on each activation, while SpeedUpTargetMask is the
        /// target mask.
        /// </summary>
        [SerializeField]
        private BaseDamageDealerConfig m_speedUpDealerConfig;
        [SerializeField]
        private TargetBitMask m_speedUpTargetMask;
        [SerializeField]
        private AK.Wwise.Event m_startEvent;
        [SerializeField]
        private AK.Wwise.Event m_endEvent;
        /// <summary>
        /// Time during which new fire areas are laid; the skill's total runtime is this plus
        /// FireLifetime.
        /// </summary>
        [SerializeField]
        private float m_skillDuration;
        /// <summary>
        /// Interval between damage ticks, in the same units as the deltaTime passed to Update.
        /// </summary>
        [SerializeField]
        private float m_damageRate;
        /// <summary>
        /// Lifetime given to each fire area, and also the burn-out tail after spawning stops.
        /// </summary>
        [SerializeField]
        private float m_fireLifetime;
        [SerializeField]
        private LayerMask m_layerMask;
        [SerializeField]
        private TargetBitMask m_targetMask;
        
        public FireAreaComponent FireModel => m_fireModel;
        public FireAreaDetector OverlapDetector => m_overlapDetector;
        public AK.Wwise.Event StartEvent => m_startEvent;
        public AK.Wwise.Event EndEvent => m_endEvent;
        public float SkillDuration => m_skillDuration;
        public float DamageRate => m_damageRate;
        public float FireLifetime => m_fireLifetime;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public BaseDamageDealerConfig SpeedUpDealerConfig => m_speedUpDealerConfig;
        public TargetBitMask SpeedUpTargetMask => m_speedUpTargetMask;
        public LayerMask LayerMask => m_layerMask;
        public TargetBitMask TargetMask => m_targetMask;

        /// <summary>
        /// Each call returns a new skill instance that shares this config.
        /// </summary>
        public override BaseSkill Create()
        {
            return new AfterburnersActiveSkill(this);
        }
    }
}

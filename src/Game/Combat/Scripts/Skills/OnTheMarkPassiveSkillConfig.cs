/*
 * Holds the tuning for the critical-hit passive and builds it through Create. It sets the dealer
 * config and the layer and target mask that Init copies onto the skill.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "OnTheMarkPassiveSkillConfig", menuName = "Skills/Passive/OnTheMarkPassiveSkillConfig", order = 0)]
    public class OnTheMarkPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Pool key: one dealer is popped for each skill and released in Destroy.
        /// </summary>
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask;

        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;

        public override BaseSkill Create() => new OnTheMarkPassiveSkill(this);
    }
}

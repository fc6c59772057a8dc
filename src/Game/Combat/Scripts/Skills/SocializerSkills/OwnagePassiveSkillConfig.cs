/*
 * Asset holding the Ownage skill's layers, target mask and damage dealer config, which the skill
 * copies or builds from in its Init.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SocializerSkills
{
    [CreateAssetMenu(fileName = "OwnagePassiveSkill", menuName = "Skills/Passive/OwnagePassiveSkill", order = 0)]
    public class OwnagePassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        /// <summary>
        /// Each call returns a new skill instance bound to this config.
        /// </summary>
        public override BaseSkill Create()
        {
            return new OwnagePassiveSkill(this);
        }
    }
}

/*
 * Designer-edited asset that holds the damage dealer config, layer mask and target mask that
 * FoundationPassiveSkill copies into itself in Init. Create builds the skill.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "FoundationPassiveSkillConfig", menuName = "Skills/Passive/FoundationPassiveSkillConfig")]
    public class FoundationPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Applied to the owner each time a roll ends.
        /// </summary>
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask;

        public override BaseSkill Create() => new FoundationPassiveSkill(this);
    }
}

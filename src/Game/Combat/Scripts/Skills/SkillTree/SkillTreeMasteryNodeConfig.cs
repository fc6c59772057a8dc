using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    /// <summary>
    /// Skill tree node config, which will be used to create skill tree UI
    /// and calculate node unlocking path, etc.
    /// </summary>
    [CreateAssetMenu(fileName = "SkillTreeMasteryNodeConfig", menuName = "Skills/SkillTree/SkillTreeMasteryNodeConfig")]
    public class SkillTreeMasteryNodeConfig : SkillTreeNodeConfig
    {
        /// <summary>
        /// Extra cost added per level already learned; see GetSkillPointsCost.
        /// </summary>
        [SerializeField] private int m_skillPointsIncreasePerLevel;

        public int SkillPointsIncreasePerLevel => m_skillPointsIncreasePerLevel;
    }
}

/*
 * Asset type for general skill nodes, which the skill tree handler treats as always unlocked and
 * free of attribute requirements.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    [CreateAssetMenu(fileName = "SkillGeneralNodeConfig", menuName = "Skills/SkillTree/SkillGeneralNodeConfig")]
    public class SkillGeneralNodeConfig : SkillNodeConfig
    {
    }
}

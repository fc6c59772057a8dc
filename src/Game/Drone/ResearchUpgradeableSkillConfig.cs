/*
 * Asset that selects which active-skill config is current from research progress.
 */
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Drone
{
  [CreateAssetMenu(fileName = "ResearchUpgradeableSkillConfig", menuName = "Drone/ResearchUpgradeableSkillConfig", order = 0)]
  public class ResearchUpgradeableSkillConfig : ResearchUpgradeableConfig<BaseActiveSkillConfig> { }
}

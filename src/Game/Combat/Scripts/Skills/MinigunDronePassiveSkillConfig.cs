/*
 * Asset holding the drone config that the minigun drone skill spawns from each time combat starts.
 * Create returns a new skill bound to this asset.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Drone;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "MinigunDronePassiveSkillConfig", menuName = "Skills/Passive/MinigunDronePassiveSkillConfig", order = 0)]
	public class MinigunDronePassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField]
		private SpringDroneConfig m_minigunDroneConfig;

		public SpringDroneConfig MinigunDroneConfig => m_minigunDroneConfig;

		public override BaseSkill Create()
		{
			return new MinigunDronePassiveSkill(this);
		}
	}
}

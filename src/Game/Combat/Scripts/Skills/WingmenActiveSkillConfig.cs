/*
 * Asset for the wingmen skill. It holds the drone config, how long a summoned drone stays, the
 * drone port's offset from the owner, the damage dealer run on each use, and the masks the skill
 * adopts. Create returns a new skill bound to this asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Drone;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "WingmenActiveSkillConfig", menuName = "Skills/Active/WingmenActiveSkillConfig", order = 0)]
	public class WingmenActiveSkillConfig : BaseActiveSkillConfig
	{
		[SerializeField]
		private WingmenSpringDroneConfig m_wingmenDroneConfig;
		
		[SerializeField]
		private float m_droneLifeTime = 5f;

		[SerializeField]
		private Vector3 m_dronePortOffset;

		[SerializeField]
		private BaseDamageDealerConfig m_damageDealerConfig;

		[SerializeField]
		private LayerMask m_skillLayers;

		[SerializeField]
		private TargetBitMask m_skillTargetMask;

		public WingmenSpringDroneConfig WingmenDroneConfig => m_wingmenDroneConfig;
		public float DroneLifeTime => m_droneLifeTime;
		public Vector3 DronePortOffset => m_dronePortOffset;
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public LayerMask SkillLayers => m_skillLayers;
		public TargetBitMask SkillTargetMask => m_skillTargetMask;

		public override BaseSkill Create()
		{
			return new WingmenActiveSkill(this);
		}
	}
}

/*
 * Asset for the precision skill. It holds the layer and target masks the skill copies into its own
 * at Init, and the damage dealer config it instantiates once on the owner's game object and runs
 * on each critical hit. Create returns a new skill bound to this asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "PrecisionPassiveSkillConfig", menuName = "Skills/Passive/PrecisionPassiveSkillConfig", order = 0)]
	public class PrecisionPassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField]
		private BaseDamageDealerConfig m_damageDealerConfig;

		[SerializeField]
		private LayerMask m_skillLayers;

		[SerializeField]
		private TargetBitMask m_skillTargetMask;
		
		public LayerMask SkillLayers => m_skillLayers;
		
		public TargetBitMask SkillTargetMask => m_skillTargetMask;
		
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

		public override BaseSkill Create()
		{
			return new PrecisionPassiveSkill(this);
		}
	}
}

/*
 * Designer-edited asset for the countermeasures skill. It holds the damage dealer config the skill
 * instantiates on the owner, and the layer and target masks the skill copies into its own masks at
 * Init. Create returns a new skill bound to this asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "CountermeasuresPassiveSkillConfig", menuName = "Skills/Passive/CountermeasuresPassiveSkillConfig", order = 0)]
	public class CountermeasuresPassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField]
		private BaseDamageDealerConfig m_damageDealerConfig;

		[SerializeField]
		private LayerMask m_skillLayers;

		[SerializeField]
		private TargetBitMask m_skillTargetMask;
		
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		
		public LayerMask SkillLayers => m_skillLayers;
		
		public TargetBitMask SkillTargetMask => m_skillTargetMask;
		
		public override BaseSkill Create()
		{
			return new CountermeasuresPassiveSkill(this);
		}
	}
}

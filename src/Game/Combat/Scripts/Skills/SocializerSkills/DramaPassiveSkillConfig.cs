/*
 * Stores the Drama settings as a ScriptableObject asset. These are the masks, the damage dealer
 * config and the health threshold. Create builds the runtime skill with this config passed in.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SocializerSkills
{
	[CreateAssetMenu(fileName = "DramaPassiveSkillConfig", menuName = "Skills/Passive/DramaPassiveSkillConfig", order = 0)]
	public class DramaPassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField] private LayerMask m_skillLayers;
		[SerializeField] private TargetBitMask m_skillTargetMask;
		[SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
		/// <summary>
		/// The threshold is compared against current health divided by max health. A value of 0.5
		/// means the skill fires only while the owner is below half health.
		/// </summary>
		[SerializeField] private float m_triggerHealthRatio;

		public LayerMask SkillLayers => m_skillLayers;
		public TargetBitMask SkillTargetMask => m_skillTargetMask;
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public float TriggerHealthRatio => m_triggerHealthRatio;

		public override BaseSkill Create()
		{
			return new DramaPassiveSkill(this);
		}
	}
}

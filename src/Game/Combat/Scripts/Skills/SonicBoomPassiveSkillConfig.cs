/*
 * Asset for the sonic boom skill. It holds the damage dealer config the skill instantiates on the
 * owner, an explosion VFX slot that may be left empty, and the Wwise event posted on the owner's
 * damageable along with that VFX. Create returns a new skill bound to this asset.
 */
using AK.Wwise;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "SonicBoomPassiveSkillConfig", menuName = "Skills/Passive/SonicBoomPassiveSkillConfig", order = 0)]
	public class SonicBoomPassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField]
		private BaseDamageDealerConfig m_damageDealerConfig;
		
		[SerializeField]
		private SelfManagedVfxNullable m_explosionVfx;

		[SerializeField]
		private AK.Wwise.Event m_explosionEvent;
		
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public SelfManagedVfxNullable ExplosionVfx => m_explosionVfx;
		public AK.Wwise.Event ExplosionEvent => m_explosionEvent;

		public override BaseSkill Create()
		{
			return new SonicBoomPassiveSkill(this);
		}
	}
}

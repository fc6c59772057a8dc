/*
 * Defines a passive skill that fires a damage dealer from the owner when the owner's health
 * fraction drops below a configured ratio. Init sets the skill masks and creates the dealer on the
 * owner's GameObject, and Destroy destroys that dealer. Execute resets the cooldown only when it
 * triggers, and it returns false on every path.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SocializerSkills
{
	public class DramaPassiveSkill : BasePassiveSkill<DramaPassiveSkillConfig>
	{
		private BaseDamageDealer m_damageDealer;

		public DramaPassiveSkill(DramaPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			LayerMask = Config.SkillLayers;
			TargetMask = Config.SkillTargetMask;
			m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
		}

		public override void Destroy()
		{
			base.Destroy();
			Object.Destroy(m_damageDealer);
		}

		public override bool Execute()
		{
			HealthLimiterLogic healthLogic = Owner.Value.HealthLogic;
			// Triggers only strictly below the ratio. With 30 of 100 health, the value 0.3
			// triggers against a ratio of 0.35 but not against 0.3.
			if (healthLogic.Value / healthLogic.MaxValue >= Config.TriggerHealthRatio)
			{
				return false;
			}

			var damageable = Owner.Value.Damageable;
			// Morale is disabled on this handler before it is dealt, and the owner's own
			// DamageAffects are passed along.
			m_damageDealer.DamageHandler = GetSkillDamageHandler().DisableMorale();
			m_damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);

			ResetCooldown();
			return false;
		}
	}
}

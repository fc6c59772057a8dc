/*
 * Passive skill that fires when the owner lands a critical hit outside cooldown. It runs a
 * configured damage dealer on the owner's own damageable at the owner's position, then restarts
 * its cooldown. Init copies the config masks, creates the dealer and subscribes to the owner's
 * deal-damage event. Destroy unsubscribes and destroys the dealer.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class PrecisionPassiveSkill : BasePassiveSkill<PrecisionPassiveSkillConfig>
	{
		private BaseDamageDealer m_damageDealer;
		
		public PrecisionPassiveSkill(PrecisionPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Precision);
			LayerMask = Config.SkillLayers;
			TargetMask = Config.SkillTargetMask;
			m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
		}

		public override void Destroy()
		{
			base.Destroy();
			EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Precision);
			Object.Destroy(m_damageDealer);
		}

		public override bool Execute()
		{
			return false;
		}

		private void Precision(BaseDamageEventArgs args)
		{
			if (IsCooldown)
			{
				return;
			}

			// Non-critical hits return before the cooldown resets, so they do not use up the
			// window.
			if (!args.Critical)
			{
				return;
			}

			BaseDamageable targetDamageable = Owner.Value.Damageable;
			m_damageDealer.DamageHandler = GetSkillDamageHandler();
			m_damageDealer.DealTo(targetDamageable, this, Owner.Value.transform.position, targetDamageable.DamageAffects);
			
			ResetCooldown();
		}
	}
}

/*
 * Passive skill that reacts to each receive-damage event raised by the owner's damageable. When
 * off cooldown, it runs a damage dealer built from the config against the owner's own damageable
 * at the owner's position, then restarts its cooldown. Init creates the dealer and subscribes, so
 * it must run before any hit arrives. Destroy undoes both steps.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class CountermeasuresPassiveSkill : BasePassiveSkill<CountermeasuresPassiveSkillConfig>
	{
		private BaseDamageDealer m_damageDealer;

		public CountermeasuresPassiveSkill(CountermeasuresPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			LayerMask = Config.SkillLayers;
			TargetMask = Config.SkillTargetMask;
			m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
			EventBus.WithContext(Owner.Value.Damageable).AddListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, ActivateShield);
		}

		public override void Destroy()
		{
			base.Destroy();
			Object.Destroy(m_damageDealer);
			EventBus.WithContext(Owner.Value.Damageable).RemoveListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, ActivateShield);
		}

		public override bool Execute()
		{
			return false;
		}

		private void ActivateShield(BaseDamageEventArgs args)
		{
			// Hits that arrive during cooldown are dropped, so the dealer fires at most once per
			// cooldown window.
			if (IsCooldown)
			{
				return;
			}

			var damageable = Owner.Value.Damageable;
			// The handler is fetched again on every activation, not stored at Init, so each
			// activation uses whatever the skill returns at the moment of the hit.
			m_damageDealer.DamageHandler = GetSkillDamageHandler();
			m_damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);
			
			ResetCooldown();
		}
	}
}

/*
 * Defines an active skill that sets off an area blast centred on the owner. It pops two damage
 * dealers from a pool in AfterCreated and releases them in Destroy. On Execute it optionally plays
 * an explosion effect and sound, then deals morale-scaled damage and a separate unscaled debuff
 * pass. Last, it strips the owner's morale, spends energy and restarts the cooldown.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class SmashingItActiveSkill : BaseActiveSkill<SmashingItActiveSkillConfig>
	{
		private BaseDamageDealer m_damageDealer;
		private BaseDamageDealer m_debuffDealer;

		public SmashingItActiveSkill(SmashingItActiveSkillConfig config) : base(config)
		{
		}

		public override void AfterCreated()
		{
			base.AfterCreated();
			m_damageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
			m_debuffDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DebuffDealerConfig).Pop();
		}

		public override void Destroy()
		{
			base.Destroy();
			m_damageDealer.Release();
			m_debuffDealer.Release();
		}

		public override bool Execute()
		{
			var player = Owner.Value;
			var damageable = player.Damageable;
			var position = player.transform.position;

			// The effect and its sound play only when the config's VFX reference is valid. The
			// damage below is dealt either way.
			if (Config.ExplosionEffect.IsValid)
			{
				BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionEffect).Pop().Play(position);
				Config.ExplosionEvent.Post(damageable.gameObject);

			}

			// The morale multiplier is read here, before RemoveAllMorale runs below. Reversing
			// that order would compute the multiplier from a morale count of zero.
			m_damageDealer.DamageHandler = GetSkillDamageHandler().ApplyDamageMultiplier(GetMoraleCountMultiplier());
			m_damageDealer.DealTo(damageable, this, position);
			// ResetData follows each DealTo, so the pooled dealer holds no handler between uses.
			m_damageDealer.ResetData();

			m_debuffDealer.DamageHandler = GetSkillDamageHandler();
			m_debuffDealer.DealTo(damageable, this, position);
			m_debuffDealer.ResetData();

			SkillUtils.RemoveAllMorale(Owner.Value);
			ReduceEnergy();
			ResetCooldown();

			return false;
		}

		private float GetMoraleCountMultiplier()
		{
			var moraleCount = SkillUtils.GetMoraleCount(Owner.Value);
			return Config.MoraleMultiplierFormula.Calculate(moraleCount);
		}
	}
}

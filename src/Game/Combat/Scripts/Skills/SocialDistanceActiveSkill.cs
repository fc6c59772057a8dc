/*
 * Defines an active skill with a timed aura around the owner. Execute starts or refreshes the
 * aura, applies a buff through one dealer, spends energy and restarts the cooldown. While
 * m_skillTimer is positive, Update deals area damage every SearchInterval seconds and stops the
 * aura when time runs out. Both dealers share the skill's LayerMask and TargetMask properties, so
 * each pass sets the masks it needs before dealing.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class SocialDistanceActiveSkill : BaseActiveSkill<SocialDistanceActiveSkillConfig>
	{
		private BaseDamageDealer m_damageDealer;
		private BaseDamageDealer m_buffDamageDealer;

		private BaseDamageable m_damageable;

		private BaseVfx m_vfx;

		/// <summary>
		/// m_skillTimer is the remaining active time, and a value of zero or less means inactive.
		/// m_damageTimer counts down to the next damage pulse.
		/// </summary>
		private float m_skillTimer;
		private float m_damageTimer;

		/// <summary>
		/// These hold the masks the skill had in AfterCreated. DealDamage restores them after
		/// AttachBuff has replaced them with the config masks.
		/// </summary>
		private LayerMask m_damageLayerMask;
		private TargetBitMask m_damageTargetMask;

		public SocialDistanceActiveSkill(SocialDistanceActiveSkillConfig config) : base(config)
		{
		}

		public override void AfterCreated()
		{
			base.AfterCreated();
			m_damageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
			m_buffDamageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.BuffDamageDealerConfig).Pop();
			m_damageable = Owner.Value.Damageable;
			m_damageLayerMask = LayerMask;
			m_damageTargetMask = TargetMask;
		}

		public override void Destroy()
		{
			base.Destroy();
			m_damageDealer.Release();
			m_buffDamageDealer.Release();
			// The aura's VFX is still out only while the timer is positive, so it is stopped and
			// released here in that case.
			if (m_skillTimer > 0.0f)
			{
				DisableSkill();
			}
		}

		public override bool Execute()
		{
			EnableSkill();
			ReduceEnergy();
			ResetCooldown();
			return false;
		}

		private void EnableSkill()
		{
			// Only a fresh start plays the VFX and start sound. A repeat Execute during an active
			// aura just restores the full duration and applies the buff again.
			if(m_skillTimer <= 0.0f)
			{
				m_vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.Vfx).Pop().Play(m_damageable.transform);
				Config.StartEvent.Post(m_damageable.gameObject);
			}

			m_skillTimer = Config.Duration;
			// Zero makes the first Update tick pulse damage at once.
			m_damageTimer = 0.0f;
			AttachBuff();
		}

		private void DisableSkill()
		{
			m_vfx.Stop();
			m_vfx.Release();
			Config.StopEvent.Post(m_damageable.gameObject);
			m_skillTimer = 0.0f;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
			if(m_skillTimer <= 0.0f)
			{
				return;
			}

			m_skillTimer -= deltaTime;
			m_damageTimer -= deltaTime;
			if(m_damageTimer <= 0.0f)
			{
				DealDamage();
				// Adding the interval, rather than assigning it, carries any overshoot forward.
				// With an interval of 1 and a timer of -0.1, the next pulse comes 0.9 s later.
				m_damageTimer += Config.SearchInterval;
			}

			// The damage check runs before this stop check. The frame in which the duration ends
			// can therefore still deal one pulse.
			if(m_skillTimer <= 0.0f)
			{
				DisableSkill();
			}
		}

		private void DealDamage()
		{
			LayerMask = m_damageLayerMask;
			TargetMask = m_damageTargetMask;
			m_damageDealer.DamageHandler = GetSkillDamageHandler();
			m_damageDealer.DealTo(m_damageable, this, m_damageable.transform.position);
			m_damageDealer.ResetData();
		}

		private void AttachBuff()
		{
			LayerMask = Config.SkillLayerMask;
			TargetMask = Config.SkillTargetMask;

			m_buffDamageDealer.DamageHandler = GetSkillDamageHandler();
			m_buffDamageDealer.DealTo(m_damageable, this, m_damageable.transform.position);

			m_buffDamageDealer.ResetData();
		}
	}
}

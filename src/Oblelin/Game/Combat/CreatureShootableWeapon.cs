/*
 * Base for creature ranged weapons whose attacks are paced by animator flags. Init instantiates
 * the model under the weapon container and wires one damage-source executor to the owner. Each
 * Update ticks that executor, then lets the base class handle queued operations before reading new
 * input. Primary and secondary input each reset the shoot and attack-over flags, fire an animator
 * trigger and queue two operations: one fires the shot, the other finishes the attack. Only the
 * primary shot opens the executor; subclasses supply the actual PrimaryShoot and SecondaryShoot.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;

namespace Oblelin.Game.Combat
{
	public abstract class CreatureShootableWeapon<T> : BaseWeapon<T, ShootableWeaponModel>
		where T : ShootableWeaponConfig<ShootableWeaponModel>
	{
		private IDamageSourceExecutor m_primaryExecutor;
		private DamageHandler m_damageHandler;
		public bool Shot { get; private set; }

		public CreatureShootableWeapon(T config) : base(config) { }

		/// <summary>
		/// Both conditions read an animator bool inverted, so they are true while that flag is
		/// cleared.
		/// </summary>
		private bool ConditionIsAttackComplete() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);
		bool ConditionShoot() => !Animator.GetBool(AnimationParams.IS_SHOOT_HASH);

		/// <summary>
		/// Removes the instantiated model and tears down the executor created in Init.
		/// </summary>
		public override void Destroy()
		{
			Object.Destroy(Model.gameObject);
			m_primaryExecutor.Destroy();
		}

		public override void Disable() => Clear();
		public override void Enable() => Clear();

		/// <summary>
		/// With a live owner, the cached handler is refreshed from it; once the owner is gone, a
		/// copy of the last cached handler is returned so the executor still gets one.
		/// </summary>
		private DamageHandler GetDamageHandler() => Owner.IsNull() ? m_damageHandler.Copy() : m_damageHandler = Owner.Value.GetDamageHandler();

		/// <summary>
		/// Needs a non-null owner, since the handler is read from Owner.Value; CheckReload always
		/// returns false, so this executor never asks for a reload.
		/// </summary>
		public override void Init()
		{
			var container = Containers[AIWeaponLogic.CONTAINER_ID];
			Model = Object.Instantiate(Config.Model, container);
			m_damageHandler = Owner.Value.GetDamageHandler();

			m_primaryExecutor = Config.BulletConfig.CreateExecutor();
			m_primaryExecutor.Owner = Owner;
			m_primaryExecutor.GetDamageHandler = GetDamageHandler;
			m_primaryExecutor.DealerConfig = Config.DamageDealerConfig;
			m_primaryExecutor.Transform = container;
			m_primaryExecutor.CheckReload = () => false;
			m_primaryExecutor.Init();
		}

		public override bool Update(WeaponInputData inputData)
		{
			// Execute runs every frame; when it returns false the executor is reset.
			m_primaryExecutor.Update();
			if (!m_primaryExecutor.Execute())
			{
				m_primaryExecutor.Reset();
			}
			// Cleared after each Execute, so the true value set by FinalizePrimaryShoot lasts only
			// until the next Update's Execute.
			m_primaryExecutor.IsAllowed = false;

			// When the base update returns true, new input is not read this frame.
			if (base.Update(inputData))
			{
				return true;
			}

			if (inputData.IsPrimary)
			{
				EnqueuePrimary();
				return true;
			}

			if (inputData.IsSecondary)
			{
				EnqueueSecondary();
				return true;
			}

			return false;
		}

		protected virtual void EnqueuePrimary()
		{
			Shot = false;
			// Flags are cleared before the trigger so the queued conditions do not see values left
			// from the previous attack.
			Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			Animator.SetTrigger(AnimationParams.ATTACK_HASH);

			// Masks are copied when the attack is queued, so the executor uses the masks current
			// at that moment.
			m_primaryExecutor.LayerMask = LayerMask;
			m_primaryExecutor.TargetMask = TargetMask;
			
			Enqueue(new Operation()
			{
				Condition = ConditionShoot,
				Finalize = FinalizePrimaryShoot,
			});
			Enqueue(new Operation()
			{
				Condition = ConditionIsAttackComplete,
				Finalize = FinalizePrimary,
			});
		}

		/// <summary>
		/// Same flag reset and two-step queue as the primary attack, but the executor is never
		/// opened; the subclass fires in SecondaryShoot.
		/// </summary>
		protected virtual void EnqueueSecondary()
		{
			Shot = false;
			Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			Animator.SetTrigger(AnimationParams.ATTACK_SECONDARY_HASH);
			Enqueue(new Operation()
			{
				Condition = ConditionShoot,
				Finalize = FinalizeSecondaryShoot,
			});
			Enqueue(new Operation()
			{
				Condition = ConditionIsAttackComplete,
				Finalize = FinalizeSecondary,
			});
		}

		private void FinalizePrimaryShoot()
		{
			Shot = true;
			PrimaryShoot();
			m_primaryExecutor.IsAllowed = true;
		}

		private void FinalizeSecondaryShoot()
		{
			Shot = true;
			SecondaryShoot();
		}

		/// <summary>
		/// Clears the shoot flag once the attack-complete step finishes.
		/// </summary>
		protected virtual void FinalizePrimary()
		{
			Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
		}

		protected virtual void FinalizeSecondary()
		{
			Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
		}

		protected abstract void PrimaryShoot();
		protected abstract void SecondaryShoot();
	}
}

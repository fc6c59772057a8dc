/*
 * Drives a creature weapon with two attacks through animator parameters and queued operations.
 * Primary input starts a hammer strike and secondary input starts a shield cast. Init builds a
 * single hammer damage-source executor from the config. A hammer attack resets the animator flags,
 * fires the trigger and tells the owner to hammer. It then queues an operation keyed on the melee
 * damage flag, whose Finalize runs the executor, followed by one keyed on the attack-over flag.
 * Init must run before Destroy or a hammer attack, since both use the executor.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class PyramidAnomalyWeapon : BaseWeapon<PyramidAnomalyWeaponConfig>
	{
		private IDamageSourceExecutor m_hammerExecutor;
		private DamageHandler m_damageHandler;

		/// <summary>
		/// Returns true while the animator's attack-over flag is still false.
		/// </summary>
		private bool ConditionAttackOver()
		{
			return !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);
		}

		private bool ConditionMeleeDamage()
		{
			return !Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH);
		}


		public PyramidAnomalyWeapon(PyramidAnomalyWeaponConfig config) : base(config)
		{
		}

		public override void Destroy()
		{
			m_hammerExecutor.Destroy();
		}

		public override void Disable()
		{
			// Enable and Disable both only call Clear.
			Clear();
		}

		public override void Enable()
		{
			Clear();
		}

		public override void Init()
		{
			// The executor receives this container as its Transform.
			Transform container = Containers[Oblelin.Game.Combat.AIWeaponLogic.CONTAINER_ID];
			// Cached so GetDamageHandler has a fallback if the owner later becomes null.
			m_damageHandler = Owner.Value.GetDamageHandler();
			m_hammerExecutor = Config.HammerConfig.CreateExecutor();
			m_hammerExecutor.Owner = Owner;
			m_hammerExecutor.GetDamageHandler = GetDamageHandler;
			m_hammerExecutor.DealerConfig = Config.DamageDealerConfig;
			m_hammerExecutor.LayerMask = LayerMask;
			m_hammerExecutor.TargetMask = TargetMask;
			m_hammerExecutor.Transform = container;
			m_hammerExecutor.CheckReload = () => { return false; };
			m_hammerExecutor.Init();
			m_hammerExecutor.IsActive = true;
			m_hammerExecutor.IsAllowed = true;
		}

		/// <summary>
		/// While the owner exists, refreshes the cache from it. Once the owner is gone, it returns
		/// a copy of the last cached handler so hits that are still in flight keep working.
		/// </summary>
		private DamageHandler GetDamageHandler()
		{
			if (!Owner.IsNull())
			{
				return m_damageHandler = Owner.Value.GetDamageHandler();
			}

			return m_damageHandler.Copy();
		}

		public override bool Update(WeaponInputData inputData)
		{
			// If the base class handled the input, neither attack starts.
			if (base.Update(inputData))
			{
				return true;
			}
			
			// When both inputs are set, primary wins and the shield is not queued.
			if (inputData.IsPrimary)
			{
				EnqueHammerAttack();
				return true;
			}

			if (inputData.IsSecondary)
			{
				EnqueueShield();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Resets both flags before the trigger so the queued conditions wait for this swing's
		/// values. The owner is cast to PyramidAnomalyLogic, so any other owner type throws.
		/// </summary>
		private void EnqueHammerAttack()
		{
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
			Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);
			((PyramidAnomalyLogic)Owner.Value).Hammer();

			Enqueue(
				new Operation()
				{
					Condition = ConditionMeleeDamage,
					Finalize = EnableHammer,
				}
			);

			Enqueue(
				new Operation()
				{
					Condition = ConditionAttackOver,
				}
			);
		}

		private void EnqueueShield()
		{
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			// Unlike the hammer, this resets the shoot flag rather than the melee damage flag.
			Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
			Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);
			Enqueue(
				new Operation()
				{
					Condition = ConditionAttackOver,
				}
			);
		}

		private void EnableHammer()
		{
			m_hammerExecutor.Execute();
		}
	}
}

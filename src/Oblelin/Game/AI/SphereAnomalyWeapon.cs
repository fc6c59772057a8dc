using Oblelin.Game.Combat;

using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;

using UnityEngine;

namespace Oblelin.Game.AI
{
	/// <summary>
	/// Represents a weapon system tailored for the Sphere Anomaly entity that incorporates a whip mechanism.
	/// This class handles the initialization, usage, and cleanup of the sphere anomaly's weapon.
	/// </summary>
	public class SphereAnomalyWeapon : BaseWeapon<SphereAnomalyWeaponConfig, MeleeWeaponModel>
	{
		/// <summary>
		/// Manages the whip damage source for this sphere anomaly, controlling when and how whip attacks deal damage.
		/// </summary>
		private SphereAnomalyWhip m_whipDamageSource;

		/// <summary>
		/// Determines whether the whip attack animation is still running.
		/// </summary>
		/// <returns>True while the attack animation has not finished.</returns>
		private bool ConditionAttackOver() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);

		/// <summary>
		/// Determines whether the attack animation has yet to reach its damage frame.
		/// </summary>
		/// <returns>True while the damage frame has not been reached.</returns>
		private bool ConditionStartWhip() => !Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH);

		/// <summary>
		/// Creates a new instance of the <see cref="SphereAnomalyWeapon"/> class with the specified configuration.
		/// This weapon uses a whip-like attack mechanism.
		/// </summary>
		/// <param name="config">The configuration settings containing weapon properties and whip configuration.</param>
		public SphereAnomalyWeapon(SphereAnomalyWeaponConfig config) : base(config) { }


		/// <summary>
		/// Called when the weapon is destroyed; nothing needs to be released.
		/// </summary>
		public override void Destroy() { }
		
		/// <summary>
		/// Disables the weapon and its associated damage source.
		/// </summary>
		public override void Disable()
		{
			// The damage source is disabled before the queue is cleared, so a pending DoWhipAttack
			// that is dropped by Clear leaves nothing enabled.
			m_whipDamageSource.Disable();
			Clear();
		}

		/// <summary>
		/// Clears any existing attack states when the weapon is enabled.
		/// </summary>
		public override void Enable() => Clear();

		/// <summary>
		/// Initializes the weapon by creating its model from the configuration and setting up the whip damage source.
		/// The model is instantiated as a child of the AI weapon container.
		/// The whip damage source is properly configured before being initialized and immediately disabled.
		/// </summary>
		public override void Init()
		{
			// Throws if no container is registered under the AI weapon container id.
			var container = Containers[AIWeaponLogic.CONTAINER_ID];
			Model = Object.Instantiate(Config.Model, container);
			var modelObject = Model.gameObject;
			
			// The cast yields null if WhipConfig creates some other damage source type, and the
			// next line would then throw.
			m_whipDamageSource = Config.WhipConfig.Create(modelObject) as SphereAnomalyWhip;
			m_whipDamageSource.Owner = Owner;
			m_whipDamageSource.DamageDealer = Config.DamageDealerConfig.Create(modelObject);
			// The handler is taken once here; later changes to the owner's handler are not picked
			// up by the whip.
			m_whipDamageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
			m_whipDamageSource.Init();
			m_whipDamageSource.Disable();
		}

		/// <summary>
		/// Updates the weapon's state based on the provided input data.
		/// When primary input is detected, queues up a whip attack.
		/// </summary>
		/// <param name="inputData">The input data containing weapon trigger states.</param>
		/// <returns>Returns true if the base weapon is still operating or a whip attack was queued; otherwise false.</returns>
		public override bool Update(WeaponInputData inputData)
		{
			// The base update returns true while queued operations are still running, so a new
			// whip is only queued once the previous one has fully finished.
			if (base.Update(inputData)) return true;
			if (inputData.IsPrimary)
			{
				EnqueWhip();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Queues a whip attack operation with proper animation and damage timing.
		/// Sets animation parameters to allow attacks and configures the whip's target detection.
		/// Creates two operations in sequence: one for the whip damage timing, and another to wait for attack completion.
		/// The first operation waits for the damage frame in the animation for the whip attack.
		/// The second operation waits for the attack animation to complete.
		/// </summary>
		private void EnqueWhip()
		{
			// Both flags are reset before the trigger so the two conditions below wait for this
			// attack's animation events rather than ones left over from the previous attack.
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
			// Masks are copied on every attack, so changes to the weapon's masks between attacks
			// take effect on the next whip.
			m_whipDamageSource.LayerMask = LayerMask;
			m_whipDamageSource.TargetMask = TargetMask;
			Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);
			//Wait until damage frame 
			Enqueue(new Operation
			{
				Condition = ConditionStartWhip,
				Finalize = DoWhipAttack
			});
			// The second operation keeps the weapon busy until the animation ends, which stops
			// Update from queuing another whip mid-swing.
			Enqueue(new Operation
				{ Condition = ConditionAttackOver});
		}

		/// <summary>
		/// Executes the whip attack by enabling the whip effect, applying the whip logic,
		/// and then disabling the whip after the attack is over.
		/// Enabling and disabling ensures the whip effects are only visible and active during the attack loop.
		/// </summary>
		private void DoWhipAttack()
		{
			// The hit is resolved in one overlap query inside Whip, so the source is active only
			// for that call.
			m_whipDamageSource.Enable();
			m_whipDamageSource.Whip();
			m_whipDamageSource.Disable();
		}
	}
}

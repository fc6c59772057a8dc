using System.Collections;
using System.Collections.Generic;

using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;

using UnityEngine;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Represents an overdrive damage source for the Star Anomaly type that applies damage in a circular area around it.
	/// Inherits from ColliderDamageSource using StarAnomalyOverdriveConfig as its configuration type.
	/// Uses a sphere collider with the configured radius and applies damage to anything that enters its area.
	/// </summary>
	public class StarAnomalyOverdriveDamageSource : ColliderDamageSource<StarAnomalyOverdriveConfig>
	{
		/// <summary>
		/// HashSet to track colliders that have been hit by this overdrive damage source,
		/// preventing multiple hits on the same target.
		/// </summary>
		private HashSet<Collider> m_colliders = new HashSet<Collider>();

		/// <summary>
		/// Timer variable that tracks the remaining duration of the overdrive effect.
		/// When it reaches zero, the damage source becomes inactive.
		/// </summary>
		private float m_time;

		/// <summary>
		/// Initializes the overdrive damage source by setting the collider radius to match the configuration.
		/// </summary>
		public override void Init()
		{
			// Init expects the collider to be a SphereCollider; with any other type the cast gives
			// null and the next line throws.
			base.Init();
			(Collider as SphereCollider).radius = Config.Radius;
		}

		/// <summary>
		/// Destroys the overdrive damage source by destroying its GameObject.
		/// </summary>
		public override void Destroy() => Destroy(gameObject);

		/// <summary>
		/// Handles collision events between this damage source and potential targets.
		/// Applies damage if the collider hasn't been hit before using the configured damage dealer.
		/// </summary>
		/// <param name="collider">The collider that collided with this damage source.</param>
		/// <param name="collisionPoint">Vector3 representing where the collision occurred.</param>
		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			// Each collider is damaged at most once per activation. A failed hit is not recorded,
			// so it is tried again on the next contact.
			if (!m_colliders.Contains(collider))
			{
				// The damage point is this source's center, not the point of contact.
				BaseDamageDealer.Result result = DamageDealer.DealTo(collider, this, transform.position);
				if (result == BaseDamageDealer.Result.SUCCESS) 
				{
					m_colliders.Add(collider);
				}
			}
		}

		/// <summary>
		/// Activates the overdrive damage source by clearing previously hit colliders
		/// and setting the timer to the configured duration value.
		/// If already active, only updates the timer.
		/// </summary>
		public override void Enable()
		{
			base.Enable();
			// Enabling again resets the set of hit colliders, so targets already hit can be
			// damaged again.
			m_colliders.Clear();
			// While a timer is still running, re-enabling only extends it. This avoids starting a
			// second coroutine that would subtract delta time twice.
			if (m_time > 0)
			{
				m_time = Config.Duration;
				return;
			}

			m_time = Config.Duration;
			StartCoroutine(TimeDisable());
		}

		/// <summary>
		/// Coroutine that handles the automatic disabling of the overdrive damage source after its configured duration.
		/// Continuously checks elapsed time and disables the damage source once duration expires.
		/// </summary>
		/// <returns>An IEnumerator for the coroutine execution.</returns>
		private IEnumerator TimeDisable()
		{
			// The timer ticks after each yield, so it disables on the first frame where the
			// remaining time drops to 0 or below.
			while (m_time > 0)
			{
				yield return null;
				m_time -= Time.deltaTime;
				if (m_time <= 0) Disable();
			}
		}
	}
}

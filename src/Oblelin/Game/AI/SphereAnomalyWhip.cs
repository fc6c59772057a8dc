using System.Collections.Generic;

using Oblelin.Game.Combat;

using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;

using General.DataStructures;

using UnityEngine;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Represents a whip-like damage source for Sphere Anomaly enemies that deals damage in a linear area.
	/// Inherits from <see cref="CollisionDamageSource{T}"/> using <see cref="SphereAnomalyWhipConfig"/> as its configuration type.
	/// The whip attack checks a box-shaped area positioned in front of the Sphere Anomaly
	/// using the configured hitbox dimensions.
	/// </summary>
	public class SphereAnomalyWhip : CollisionDamageSource<SphereAnomalyWhipConfig>
	{
		/// <summary>
		/// HashSet storing references to damagable targets that have already been hit by the whip attack.
		/// Prevents multiple hits on the same target during a single whip animation loop.
		/// </summary>
		private HashSet<BaseDamageable> m_damagees = new();

		/// <summary>
		/// The BoxCollider component of the whip.
		/// This collider is disabled and sized according to the configuration.
		/// </summary>
		private BoxCollider m_collider;

		/// <summary>
		/// Cached array of enemy colliders found within the whip's attack area during overlap detection.
		/// </summary>
		private Collider[] m_enemyColliders = new Collider[32];

		/// <summary>
		/// Gets destroyed and cleans up resources when the whip is no longer needed.
		/// </summary>
		public override void Destroy() => Destroy(gameObject);


		/// <summary>
		/// Handles collision events between the whip and potential targets, applying damage if valid and not already hit.
		/// </summary>
		/// <param name="collider">The collider of the object that collided with the whip.</param>
		/// <param name="collisionPoint">The point in world space where the collision occurred.</param>
		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			// Colliders with no registered damageable, or targets already hit during this Whip
			// call, are ignored. Several colliders of one target therefore deal damage only once.
			if (!Map<Collider, BaseDamageable>.TryGetValue(collider, out var damagable) ||
			    m_damagees.Contains(damagable)) return;

			if (DamageDealer.TryDealTo(collider, this, collisionPoint) == BaseDamageDealer.Result.SUCCESS)
			{
				// The impact effect plays only when damage succeeds, so blocked or failed hits
				// show no effect.
				var impactVfx = BaseVfxPool.Get(Config.ImpactVFX).Pop();
				impactVfx.Play(collisionPoint, Quaternion.identity);
				m_damagees.Add(damagable);
			}
		}

		/// <summary>
		/// Initializes the whip's collider by getting the component reference, disabling it initially,
		/// setting its size and center according to the configuration values.
		/// </summary>
		public override void Init()
		{
			// Needs a BoxCollider on the same GameObject; Create only adds the whip, so the model
			// prefab has to supply one.
			m_collider = GetComponent<BoxCollider>();
			// The collider stays disabled and only stores the hitbox shape. Detection uses the
			// overlap query in Whip.
			m_collider.enabled = false;
			m_collider.size = Config.HitBoxScale;
			// The center is offset by half the height and half the length, so the box starts at
			// the origin and extends up and forward. With the default (0.7, 2, 5) the center is
			// (0, 1, 2.5).
			m_collider.center = new Vector3(0f, Config.HitBoxScale.y * 0.5f, Config.HitBoxScale.z * 0.5f);
		}

		/// <summary>
		/// Executes the whip attack by calculating an area based on its position and direction,
		/// then detecting all enemy colliders within that area for damage application.
		/// The attack area is offset forward by half the hitbox length and upward by half the hitbox height.
		/// Damage is applied to all found enemies once per whip animation.
		/// </summary>
		public void Whip()
		{
			// Hits are tracked per Whip call, so every attack can hit the same targets again.
			m_damagees.Clear();
			var position = transform.position;
			// The query center matches the collider center. With the default scale it sits 2.5
			// forward and 1 up from the transform.
			position += 0.5f * Config.HitBoxScale.z * transform.forward;
			position.y += Config.HitBoxScale.y * 0.5f;
			// At most 32 colliders are returned; any more in the box are silently left out.
			var count = Physics.OverlapBoxNonAlloc(position, Config.HitBoxScale * 0.5f, m_enemyColliders,
				transform.rotation, LayerMask);
			for (var i = 0; i < count; i++)
			{
				// The hit point is placed at the target's origin raised by half the hitbox height,
				// not at the actual contact point.
				HandleCollision(m_enemyColliders[i],
					m_enemyColliders[i].transform.position + new Vector3(0f, m_collider.center.y, 0f));
			}
		}
	}
}

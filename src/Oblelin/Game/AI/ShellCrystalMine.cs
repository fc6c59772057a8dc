/*
 * An explosive mine that is lobbed along an arc to Destination, arms once it lands, and explodes
 * when a colliding object passes the damage check. Enable launches it with a physics force. Update
 * detects landing within 0.2 units, freezes the body, posts the impact sound and shows the warning
 * sized to the sphere collider. FixedUpdate and HandleCollision do nothing before landing.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class ShellCrystalMine : ExplosiveDamageSource<ShellCrystalMineConfig, ShellMineModel>
	{
		public Vector3 Destination { get; set; }
		private bool m_landed;
		/// <summary>
		/// Stored squared (0.04) to compare against sqrMagnitude, which means within 0.2 units.
		/// </summary>
		private const float STOP_DISTANCE = 0.2f * 0.2f;

		public override void Enable()
		{
			base.Enable();
			
			m_landed = false;

			Trajectory trajectory = new Trajectory()
			{
				From = transform.position,
				To = Destination,
				Gravity = Physics.gravity,
				Height = Config.ThrowHeight,
			};

			Rigidbody.isKinematic = false;
			Rigidbody.AddForce(trajectory.Calculate());
		}

		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			// The explosion flag blocks a second explosion, and the landing flag blocks hits while
			// still in flight.
			if (m_isExploded || !m_landed)
				return;

			if (DamageDealer.Check(collider, this) == BaseDamageDealer.Result.SUCCESS)
			{
				Explode();
			}
		}

		private void Update()
		{
			if (m_landed)
				return;

			if ((transform.position - Destination).sqrMagnitude < STOP_DISTANCE)
			{
				m_landed = true;
				Config.GroundImpactEvent.Post(gameObject);
				Rigidbody.isKinematic = true;


				// The cast requires the collider to be a SphereCollider; its radius sets the
				// warning size.
				SphereCollider sphereCollider = (SphereCollider)Collider;
				Model.ShowWarning(sphereCollider.radius, Config.LifeTime);
			}
		}

		protected override void FixedUpdate()
		{
			if (m_landed)
			{
				base.FixedUpdate();
			}
		}
	}
}

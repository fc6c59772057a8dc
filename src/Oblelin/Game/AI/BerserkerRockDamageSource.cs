/*
 * Thrown rock for the berserker. Throw aims at a moving target, places an area marker where the
 * rock should land and removes the marker after AOELifetime. Collisions in the rock's first 0.1 s
 * of life are ignored, and destroying the rock also destroys the marker.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;


namespace Oblelin.Game.AI
{
	public class BerserkerRockDamageSource : ThrowableExplosiveDamageSource<BerserkerRockDamageSourceConfig>
	{
		private GameObject m_aoe;
		
		public void Throw(Vector3 targetPosition, Vector3 targetVelocity)
		{
			
			Vector3 direction = PredictionUtils.GetAimDirection(transform.position, targetPosition, targetVelocity, Config.Speed, out float t);

			// A zero direction means no intercept was found at Config.Speed, so the rock falls
			// back to a ballistic arc toward the current target position.
			if (direction.sqrMagnitude == 0f)
			{
				var trajectory = new Trajectory()
				{
					From = transform.position,
					To = targetPosition,
					Gravity = Physics.gravity,
					Height = Config.TrajectoryHeight
				};

				Rigidbody.AddForce(trajectory.Calculate());
				
				m_aoe = Object.Instantiate(Config.AOEPrefab, targetPosition, Quaternion.identity);
			}
			else
			{
				// Example: a target at (10, 0, 0) moving at (1, 0, 0) with t = 2 puts the marker
				// at (12, 0, 0).
				Vector3 futurePosition = targetPosition + targetVelocity * t;
				
				m_aoe = Object.Instantiate(Config.AOEPrefab, futurePosition, Quaternion.identity);
				
				Rigidbody.velocity = direction.normalized * Config.Speed;
			}

			Object.Destroy(m_aoe, Config.AOELifetime);
		}


		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			if (m_lifeTime > 0.1f)
			{
				base.HandleCollision(collider, collisionPoint);
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			
			Object.Destroy(m_aoe);
		}
	}
}

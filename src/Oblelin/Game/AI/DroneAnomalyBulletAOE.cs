/*
 * A delayed area blast. Init turns its collider off. Enable starts a coroutine that plays a
 * warning effect, waits WarningTime, turns the collider on with explosion effect and sound, waits
 * ExplosionTime, and then destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class DroneAnomalyBulletAOE : ColliderDamageSource<DroneAnomalyBulletAOEConfig>
	{
		/// <summary>
		/// Damageables already hit successfully, so each takes damage at most once per blast.
		/// </summary>
		private HashSet<BaseDamageable> m_damagees = new HashSet<BaseDamageable>();
	
		public override void Destroy()
		{
			Destroy(gameObject);
		}
	
		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			// Colliders that have no registered damageable are ignored.
			if (!Map<Collider, BaseDamageable>.TryGetValue (collider, out BaseDamageable damageable))
				return;
	
			if (m_damagees.Contains(damageable))
				return;
	
			var result = DamageDealer.DealTo (collider, this, collisionPoint);
			// Only successful hits are recorded, so a target whose hit failed can be tried again
			// on a later collision.
			if (result == BaseDamageDealer.Result.SUCCESS) {
				m_damagees.Add (damageable);
			}
		}
	
		public override void Init ()
		{
			base.Init();
			// Keeps the blast from hitting anything during the warning phase.
			Collider.enabled = false;
		}
	
		public override void Enable ()
		{
			base.Enable ();
			StartCoroutine(Explode());
		}
	
		private IEnumerator Explode()
		{
			BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.WarningVFX.Value).Pop().Play(transform.position);
			yield return new WaitForSeconds(Config.WarningTime);
	
			Collider.enabled = true;
			BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionVFX.Value).Pop().Play(transform.position);
			CombatSounds.PostPlayEvent(Config.ExplosionEvent, gameObject);
			yield return new WaitForSeconds(Config.ExplosionTime);
			
			Destroy (gameObject);
		}
	}
}

/*
 * Area damage source for a roar. Roar gathers colliders within Radius of the source and damages
 * those whose damageable target mask fits. Outside rage mode only the friendly layers are hit,
 * with the normal dealer. In rage mode the friendly layers get RageFriendlyDamageDealer and the
 * source's own enemy masks get RageEnemyDamageDealer.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using General.DataStructures;
using UnityEngine;


namespace Oblelin.Game.AI
{
	public class BerserkerRoarDamageSource : BaseDamageSource<BerserkerRoarDamageSourceConfig>
	{
		public BaseDamageDealer RageFriendlyDamageDealer { get; set; }
		public BaseDamageDealer RageEnemyDamageDealer { get; set; }

		public BerserkerCharacterLogic Berserker { get; set; }
		
		/// <summary>
		/// Fixed buffer of 64, so OverlapSphereNonAlloc reports at most 64 colliders and any more
		/// in range are not hit.
		/// </summary>
		private Collider[] m_colliders = new Collider[64];

		public float Radius { get; set; }

		public override void Destroy()
		{
			
		}

		public override void Init()
		{
			Radius = Config.Radius;
		}

		public void Roar()
		{
			var enemyLayerMask = LayerMask;
			var enemyTargetMask = TargetMask;

			if (Berserker.RageMode)
			{
				Damage(RageFriendlyDamageDealer, Config.FriendlyLayerMask, Config.FriendlyTargetBitMask);
				
				// Uses the source's own masks, captured before the friendly pass overwrote them
				// with the friendly ones.
				Damage(RageEnemyDamageDealer, enemyLayerMask, enemyTargetMask);
				return;
			}

			Damage(DamageDealer, Config.FriendlyLayerMask, Config.FriendlyTargetBitMask);	
			// Damage left the friendly masks set, so they are restored here; the rage branch needs
			// no restore because its last pass sets the enemy masks.
			LayerMask = enemyLayerMask;
			TargetMask = enemyTargetMask;
		}

		private void Damage(BaseDamageDealer damageDealer, LayerMask mask, Oblelin.Engine.General.Runtime.BitMasks.TargetBitMask bitMask)
		{
			TargetMask = bitMask;
			LayerMask = mask;
			
			int count = Physics.OverlapSphereNonAlloc(transform.position, Radius, m_colliders, mask);

			for (int i = 0; i < count; i++)
			{
				// Colliders with no registered BaseDamageable are skipped.
				if (Map<Collider, BaseDamageable>.TryGetValue(m_colliders[i], out BaseDamageable damageable))
				{
					if (bitMask.Contains(damageable.TargetMask))
					{
						damageDealer.DealTo(damageable, this, transform.position, damageable.DamageAffects);
					}
				}
			}
		}
	}
}

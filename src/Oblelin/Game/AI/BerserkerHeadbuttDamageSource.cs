/*
 * Collider damage source for a headbutt. On each collision it deals damage through
 * RageDamageDealer while the Berserker is in rage mode, and through the normal DamageDealer
 * otherwise. Both Berserker and RageDamageDealer must be assigned before any collision.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;


namespace Oblelin.Game.AI
{
	public class BerserkerHeadbuttDamageSource : ColliderDamageSource<BerserkerHeadbuttDamageSourceConfig>
	{
		public BerserkerCharacterLogic Berserker { get; set; }
		public BaseDamageDealer RageDamageDealer { get; set; }

		public override void Destroy()
		{
			
		}
		
		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			if (Berserker.RageMode)
			{
				RageDamageDealer.DealTo(collider, this, collisionPoint);
				return;
			}
			DamageDealer.DealTo(collider, this, collisionPoint);
		}
	}
}

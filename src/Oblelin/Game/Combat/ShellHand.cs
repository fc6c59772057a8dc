/*
 * Melee damage source that passes each collision, with its point, straight to its damage dealer;
 * Destroy does nothing.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.Combat
{
	public class ShellHand : ColliderDamageSource<ShellHandConfig>
	{
		public override void Destroy() { }

		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			DamageDealer.DealTo(collider, this, collisionPoint);
		}
	}
}

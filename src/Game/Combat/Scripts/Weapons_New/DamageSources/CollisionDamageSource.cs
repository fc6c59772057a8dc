/*
 * Base for collision-driven sources, where subclasses implement HandleCollision and can filter by
 * layer.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	public abstract class CollisionDamageSource<T> : BaseDamageSource<T> where T : BaseDamageSourceConfig
	{
		protected bool RequiresDestroy { get; set; }
		
		protected abstract void HandleCollision(Collider collider, Vector3 collisionPoint);

		/// <summary>
		/// Layer 8 gives mask 256, so the check passes only when bit 8 of LayerMask is set.
		/// </summary>
		protected bool IsValidLayer(int layerIndex)
		{
			int layer = layerIndex;
			int mask = 1 << layer;
			

			return (LayerMask.value & mask) == mask;
		}
	}
}

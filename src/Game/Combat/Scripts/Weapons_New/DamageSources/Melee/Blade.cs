/*
 * Melee damage source that damages whatever collider it touches, at the contact point, and on
 * Destroy simply removes its object without any effect.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Melee
{
    public class Blade : ColliderDamageSource<BladeConfig>
    {
        public override void Destroy()
        {
            Object.Destroy(gameObject);
        }

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            DamageDealer.DealTo(collider, this, collisionPoint);
        }
    }
}

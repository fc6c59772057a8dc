/*
 * Damage source that deals damage only when DoMeleeDamage is called, hitting each collider inside
 * its sphere at that moment. Collision callbacks do nothing. The creature melee weapon and the
 * charger's end-jump area hit both call it at their damage moment.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class CreatureMeleeDamageSource : ColliderDamageSource<CreatureMeleeDamageSourceConfig>
    {
        public override void Destroy() => Destroy(gameObject);

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {

        }

        public void DoMeleeDamage()
        {
            // The radius is multiplied by the local x scale; for example, radius 0.5 with scale 4
            // gives 2. The cast requires a SphereCollider.
            var list = Physics.OverlapSphere(transform.position, ((SphereCollider)Collider).radius * transform.localScale.x, LayerMask);
            for (int i = 0; i < list.Length; i++)
            {
                // Results are ignored. Each overlapping collider gets one DealTo per call.
                DamageDealer.DealTo(list[i], this, transform.position);
            }
        }
    }
}

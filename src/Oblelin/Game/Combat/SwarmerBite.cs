/*
 * Melee bite damage source that hits everything inside its sphere collider with one physics query.
 * Init must run before DoDamage, because it caches the collider and makes it a disabled trigger.
 * DoDamage gathers overlapping colliders into a reused buffer and passes each one to
 * HandleCollision. For every successful hit, HandleCollision spawns a pooled impact effect turned
 * to match the owner's rotation.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class SwarmerBite : CollisionDamageSource<SwarmerBiteConfig>
    {
        private SphereCollider m_collider;

        public override void Destroy()
        {

        }

        public override void Init()
        {
            // Needs a SphereCollider on the same GameObject; its radius and center define the bite
            // area.
            m_collider = GetComponent<SphereCollider>();
            m_collider.isTrigger = true;
            m_collider.enabled = false;
        }
        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            if (DamageDealer.TryDealTo(collider, this, collisionPoint) == BaseDamageDealer.Result.SUCCESS)
            {
                var rotation = Quaternion.identity;
                // With no live owner, the impact effect keeps the identity rotation.
                if (Owner.IsNull() == false)
                {
                    rotation = Owner.Value.transform.rotation;
                }
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.BiteImpactVFX).Pop().Play(collisionPoint, rotation);
            }
        }

        public void DoDamage()
        {
            Vector3 center = transform.position + m_collider.center;
            // The non-alloc query fills at most 16 colliders, and any beyond that are not hit on
            // this call.
            int count = Physics.OverlapSphereNonAlloc(
                center,
                m_collider.radius,
                m_colliders);

            for (int i = 0; i < count; i++)
            {
                HandleCollision(m_colliders[i], transform.position + m_collider.center);
            }
        }

        /// <summary>
        /// Scratch buffer reused on every DoDamage call, so no new array is made per bite.
        /// </summary>
        private Collider[] m_colliders = new Collider[16];
    }
}

/*
 * Deals damage through a sphere collider on the charger's model in two ways: by collision while it
 * is enabled, and on demand through an overlap query. The weapon enables it for the run phase of a
 * charge and for melee swings, and swaps its damage dealer between those attacks. Successful hits
 * spawn pooled impact effects, and both paths can fire a camera impulse through the parent's
 * impulse source.
 */
using Oblelin.Game.AI;
using Cinemachine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class ChargerHorn : ColliderDamageSource<HornConfig>
    {
        /// <summary>
        /// Impact effects are raised this far on the y axis above the target or horn position; for
        /// example, a target at y 2 gets its effect at y 3.
        /// </summary>
        private const float DEFAULT_IMPACT_HEIGHT = 1.0f;
        CinemachineImpulseSource m_cinemachineImpulseSource;
        SphereCollider m_collider;

        /// <summary>
        /// Colliders already damaged by collision in this activation. Enable empties it, so one
        /// charge damages each collider at most once.
        /// </summary>
        readonly HashSet<Collider> m_colliders = new HashSet<Collider>();

        public bool HitTarget
        {
            // True once any hit dealt damage during the current activation.
            get => m_colliders.Count > 0;
        }

        public override void Init()
        {
            base.Init();
            m_cinemachineImpulseSource = GetComponentInParent<CinemachineImpulseSource>();
            m_collider = Collider as SphereCollider;
            // The config radius overrides the collider's own radius. The cast requires the damage
            // source's collider to be a SphereCollider.
            m_collider.radius = Config.Radius;
        }

        public override void Enable()
        {
            base.Enable();
            // The set is emptied after base.Enable, which resets HitTarget to false for the new
            // activation.
            m_colliders.Clear();
        }

        public override void Destroy() => Destroy(gameObject);

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            // Only hits that deal damage get impact VFX and are recorded, so a target already dead
            // or not damageable is not added to the set.
            if (!m_colliders.Contains(collider) && DamageDealer.DealTo(collider, this, collisionPoint) == BaseDamageDealer.Result.SUCCESS)
            {
                collisionPoint.y = collider.transform.position.y + DEFAULT_IMPACT_HEIGHT;
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ImpactVFX).Pop().Play(collisionPoint);
                m_colliders.Add(collider);
            }

            // The impulse fires on every collision call, including repeat contacts and contacts
            // that dealt no damage.
            if (m_cinemachineImpulseSource)
            {
                m_cinemachineImpulseSource.GenerateImpulse(Config.ChargeCollisionImpulse);
            }
        }

        public void DoMeleeDamage()
        {
            // The radius is scaled by the lossy y scale so the query matches world size; for
            // example, radius 1 on a model scaled 2 gives a sphere of radius 2. Trigger colliders
            // are ignored.
            var list = Physics.OverlapSphere(Collider.transform.position, m_collider.radius * Collider.transform.lossyScale.y, LayerMask, QueryTriggerInteraction.Ignore);
            for (int i = 0; i < list.Length ; i++)
            {
                // These hits are not added to the set, so they never count toward HitTarget, and a
                // collider can be hit again on the next call.
                if (DamageDealer.DealTo(list[i], this, transform.position) == BaseDamageDealer.Result.SUCCESS)
                {
                    var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ImpactVFX).Pop().Play(list[i].transform).transform;
                    vfx.position = transform.position + new Vector3(0.0f, DEFAULT_IMPACT_HEIGHT, 0.0f);
                }
            }


            // The impulse fires once per call, whether or not anything was hit.
            if (m_cinemachineImpulseSource)
            {
                m_cinemachineImpulseSource.GenerateImpulse(Config.ChargeAttackImpulse);
            }
        }
    }
}

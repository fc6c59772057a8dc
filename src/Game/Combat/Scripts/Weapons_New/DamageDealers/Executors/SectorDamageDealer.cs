/*
 * A sector-shaped area damage dealer and its config. Every hit becomes an area pass around the hit
 * point. Colliders in a sphere of the configured radius are found, mapped to registered
 * damageables, filtered by a horizontal angle around the source's forward direction, and each is
 * dealt to once. BaseDDamageable targets take explosion data through their own Damage call, and
 * the rest go through base dealing with their own affects.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine.Utility;
using Oblelin.Game.AI;
using Fracturing;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    [CreateAssetMenu(fileName = "SectorDamageDealerConfig", menuName = "Weapons/DamageDealers/Executors/SectorDamageDealerConfig")]
    public class SectorDamageDealerConfig : BaseDamageDealerExecutorConfig
    {
        [Min(0)]
        [SerializeField] private float m_radius = 1;

        [Range(0, 360)]
        [SerializeField] private float m_angle = 360;

        public float Radius => m_radius;
        public float Angle => m_angle;
        /// <summary>
        /// Half, because the test measures deviation to either side of forward. An Angle of 90
        /// admits targets up to 45 degrees left or right, and 360 gives 180, so every direction
        /// passes.
        /// </summary>
        public float HalfAngle => Angle / 2;

        public override BaseDamageDealer Create(GameObject gameObject)
        {
            SectorDamageDealer sectorDamageDealer = gameObject.AddComponent<SectorDamageDealer>();
            sectorDamageDealer.Config = this;

            return sectorDamageDealer;
        }
    }
    
    public class SectorDamageDealer : BaseDamageDealerExecutor<SectorDamageDealerConfig>
    {
        public override BaseDamageDealer.Result TryDealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            BaseDamageDealer.Result result = Check(to, source);
            // Dead targets, triggers without damageables and missing colliders stop here. A mask
            // mismatch or a collider with no damageable still runs the area pass around hitPoint,
            // but the check result is returned instead of the pass result.
            switch (result)
            {
                case BaseDamageDealer.Result.FAILURE_IS_DEAD:
                case BaseDamageDealer.Result.FAILURE_TRIGGER_NO_DAMAGEABLE:
                case BaseDamageDealer.Result.FAILURE_NO_COLLIDER:
                    return result;
                case BaseDamageDealer.Result.FAILURE_TARGET_MASK:
                    DealTo(to, source, hitPoint);
                    return result;
                case BaseDamageDealer.Result.FAILURE_NO_DAMAGEABLE:
                    DealTo(to, source, hitPoint);
                    return result;
                default:
                    return DealTo(to, source, hitPoint);
            }
        }

        public override BaseDamageDealer.Result TryDealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            BaseDamageDealer.Result result = Check(to, source);
            switch (result)
            {
                case BaseDamageDealer.Result.FAILURE_IS_DEAD:
                case BaseDamageDealer.Result.FAILURE_TRIGGER_NO_DAMAGEABLE:
                case BaseDamageDealer.Result.FAILURE_NO_COLLIDER:
                    return result;
                case BaseDamageDealer.Result.FAILURE_TARGET_MASK:
                    DealTo(to, source, hitPoint, affects);
                    return result;
                case BaseDamageDealer.Result.FAILURE_NO_DAMAGEABLE:
                    DealTo(to, source, hitPoint, affects);
                    return result;
                default:
                    return DealTo(to, source, hitPoint, affects);
            }
        }

        private BaseDamageDealer.Result DealAOE(IDamageSource source, Vector3 hitPoint)
        {
            BaseDamageDealer.Result result = BaseDamageDealer.Result.FAILURE_NO_DAMAGEABLE;
            // Without a forward direction there is no sector to test, so nothing is dealt and the
            // overlap buffers are not touched.
            if (!(source is IForward forward))
            {
                return result;
            }
            
            // Flattened onto the horizontal plane so height differences do not change the angle.
            Vector3 sourceDirection = forward.Forward.ProjectOntoPlane(Vector3.up).normalized;

            NON_ALLOC_RAYCAST.SphereOverlap(hitPoint, Config.Radius, source.LayerMask);
            int count = NON_ALLOC_RAYCAST.Count;
            for (int i = 0; i < count; i++)
            {
                Collider other = NON_ALLOC_RAYCAST.Results[i].Collider;
                Vector3 closestPoint = NON_ALLOC_RAYCAST.Results[i].Point;
                // Colliders without an entry in the collider-to-damageable map, which
                // DamageAffectProxy fills, are skipped.
                if (!Map<Collider, BaseDamageable>.Contains(other))
                {
                    continue;
                }

                BaseDamageable damageable = GetDamageable(other);
                // A damageable with several colliders in range is dealt to only once per pass.
                if (HITS.Contains(damageable))
                {
                    continue;
                }
                
                // Direction from the hit point to the nearest point of the collider's bounds,
                // flattened. If hitPoint lies inside the bounds this is a zero vector, for which
                // Unity's Vector3.Angle returns 0, so the target passes.
                Vector3 dodLocal = (other.bounds.ClosestPoint(hitPoint) - hitPoint).ProjectOntoPlane(Vector3.up).normalized;
                float angle = Vector3.Angle(dodLocal, sourceDirection);
                if (angle > Config.HalfAngle)
                {
                    continue;
                }

                // Marked before the mask check below, so a rejected target is also not revisited
                // in this pass.
                HITS.Add(damageable);

                switch (damageable)
                {
                    case BaseDDamageable dDamageable:
                    {
                        if (!CanDeal(source.TargetMask, damageable.TargetMask))
                        {
                            // This continue moves on to the next collider, not just out of the
                            // switch.
                            continue;
                        }
                        
                        DCollider dCollider = Map<Collider, DCollider>.Get(other);
                        (float damage, float range, float x, float delta) = CollectExplosionData();
                        if (damage > 0 && x > 0)
                        {
                            dDamageable.Damage(dCollider, hitPoint, damage, range, x, delta);
                        }

                        // These hits never make the result SUCCESS; an earlier success is kept.
                        if (result != BaseDamageDealer.Result.SUCCESS)
                        {
                            result = BaseDamageDealer.Result.FAILURE_NO_DAMAGEABLE;
                        }
                        
                        break;
                    }
                    default:
                    {
                        // Deals at the overlap's closest point with the target's own affects; one
                        // success makes the whole pass SUCCESS.
                        BaseDamageDealer.Result dealResult = base.DealTo(damageable, source, closestPoint, damageable.DamageAffects);
                        if (dealResult == BaseDamageDealer.Result.SUCCESS)
                        {
                            result = BaseDamageDealer.Result.SUCCESS;
                        }
                        break;
                    }
                }
            }
            // The shared buffers are cleared so the next pass starts empty.
            NON_ALLOC_RAYCAST.Clear();
            HITS.Clear();

            return result;
        }

        /// <summary>
        /// Both overloads ignore the given target and affects and run the area pass.
        /// </summary>
        public override BaseDamageDealer.Result DealTo(Collider to, IDamageSource source, Vector3 hitPoint) => DealAOE(source, hitPoint);

        public override BaseDamageDealer.Result DealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects) =>  DealAOE(source, hitPoint);
    }
}

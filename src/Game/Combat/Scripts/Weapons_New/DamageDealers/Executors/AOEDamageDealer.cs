/*
 * Deals area damage around a hit point. Both TryDealTo overloads first run Check on the direct
 * target and return early on the failures that stop the hit; otherwise they call DealTo, and both
 * DealTo overloads ignore the target and run DealAOE. DealAOE gathers colliders in a sphere of
 * Config.Radius through the shared NON_ALLOC_RAYCAST buffer and hits each distinct BaseDamageable
 * once. It clears that buffer and the HITS set before returning, so the next call starts empty.
 * BaseDDamageable targets take explosion damage directly, and every other damageable goes through
 * the base DealTo.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using Fracturing;
using Game.AI.Scripts;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    public class AOEDamageDealer : BaseDamageDealerExecutor<AOEDamageDealerConfig>   
    {
        public override Result TryDealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            Result check = Check(to, source);
            switch (check)
            {
                case Result.FAILURE_NO_COLLIDER:
                case Result.FAILURE_IS_DEAD:
                case Result.FAILURE_TRIGGER_NO_DAMAGEABLE:
                    return check;
                // A direct target that is outside the mask or not damageable still sets off the
                // explosion, but the caller gets the failure from Check rather than the area
                // result.
                case Result.FAILURE_TARGET_MASK:
                case Result.FAILURE_NO_DAMAGEABLE:
                    DealTo(to, source, hitPoint);
                    return check;
            }

            return DealTo(to, source, hitPoint);
        }

        public override Result TryDealTo(BaseDamageable to, IDamageSource source,
            Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            Result check = Check(to, source);
            switch (check)
            {
                case Result.FAILURE_NO_COLLIDER:
                case Result.FAILURE_IS_DEAD:
                case Result.FAILURE_TRIGGER_NO_DAMAGEABLE:
                    return check;
                case Result.FAILURE_TARGET_MASK:
                case Result.FAILURE_NO_DAMAGEABLE:
                    DealTo(to, source, hitPoint, affects);
                    return check;
            }
            
            return DealTo(to, source, hitPoint, affects);
        }

        private Result DealAOE(IDamageSource source, Vector3 hitPoint)
        {
            // The sphere is centred on hitPoint, not on the collider that was hit, and only layers
            // in the source's LayerMask are gathered.
            NON_ALLOC_RAYCAST.SphereOverlap(hitPoint, Config.Radius, source.LayerMask);

            int count = NON_ALLOC_RAYCAST.Count;
            Result result = Result.FAILURE_NO_DAMAGEABLE; 
            for (int i = 0; i < count; i++)  
            {
                Collider collider = NON_ALLOC_RAYCAST.Results[i].Collider;
                Vector3 point = NON_ALLOC_RAYCAST.Results[i].Point;
                
                // Colliders with no registered damageable are skipped.
                if (!Map<Collider, BaseDamageable>.Contains(collider))
                {
                    continue;
                }
                
                BaseDamageable damageable = GetDamageable(collider);
                // HITS makes a damageable with several colliders inside the sphere count once per
                // explosion.
                if (!HITS.Add(damageable))
                {
                    continue;
                }

                if (damageable is BaseDDamageable dDamageable)
                {
                    if (CanDeal(source.TargetMask, damageable.TargetMask))
                    {
                        DCollider dCollider = Map<Collider, DCollider>.Get(collider);
                        (float, float, float , float) explosion = CollectExplosionData();
                        // Damage is applied only when the first and third values from
                        // CollectExplosionData are above zero.
                        if (explosion.Item1 > 0 && explosion.Item3 > 0)
                        {
                            dDamageable.Damage(dCollider, hitPoint, 
                                explosion.Item1, explosion.Item2, explosion.Item3, explosion.Item4);
                        }
                        
                        if (result != Result.SUCCESS)
                        {
                            result = Result.FAILURE_NO_DAMAGEABLE;
                        }
                    }
                    continue;
                }

                // Other damageables use the overlap point as the hit point and their own
                // DamageAffects, not the affects passed to TryDealTo.
                Result dealResult = base.DealTo(damageable, source, point, damageable.DamageAffects);
                if (dealResult == Result.SUCCESS)
                {
                    // One successful hit is enough for the whole call to report SUCCESS.
                    result = Result.SUCCESS;
                }
            }
            
            NON_ALLOC_RAYCAST.Clear();
            HITS.Clear();
            return result;
        }

        public override Result DealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            return DealAOE(source, hitPoint);
        }

        public override Result DealTo(BaseDamageable to, IDamageSource source,
            Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            return DealAOE(source, hitPoint);
        }
    }
}

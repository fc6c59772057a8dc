/*
 * Launches a grenade's rigidbody toward a target point with one impulse computed from an arc.
 * Throw clamps the target to the config's maximum distance and takes the arc height from the
 * config's height curve, scaled by distance. Trajectory then turns that arc into a force applied
 * to the model's rigidbody.
 */
using Game.Combat.Scripts.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public abstract class BaseGrenade<T, W> : ThrowableExplosiveDamageSource<T, W>, IThrowableExplosive
        where T : GrenadeConfig
        where W : ExplosiveModel
    {
        public virtual void Throw(Vector3 from, Vector3 to)
        {
            var maxDistance = Config.MaxDistance;

            var diff = to - from;
            var distance = diff.magnitude;

            // Max distance
            if (distance > maxDistance)
            {
                var normalized = diff.normalized;
                // The clamped target keeps the throw direction and sits exactly MaxDistance from
                // the start.
                to = from + normalized * maxDistance;
                distance = maxDistance;
            }

            // Example: with MaxDistance 30 and a throw 15 units long, the curve is sampled at 0.5,
            // and the default flat factor of one third gives an arc 5 units high.
            var trajectory = new Trajectory
            {
                Height = distance * Config.HeightFactor.Evaluate(distance / maxDistance),
                From = from,
                To = to,
                Gravity = Physics.gravity
            };

            var force = trajectory.Calculate();
            Model.Rigidbody.AddForce(force);
        }
    }

    public abstract class BaseGrenade<T> : BaseGrenade<T, ExplosiveModel> where T : GrenadeConfig
    {
    }
}

/*
 * Makes an explosive physics-driven only once it is enabled: the rigidbody stays kinematic from
 * Awake until Enable, and collisions are ignored while the source is disabled. When the config
 * sets ExplodeOnImpact, the first collision after enabling explodes it instead of waiting for the
 * fuse.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public abstract class ThrowableExplosiveDamageSource<T, W> : ExplosiveDamageSource<T, W>
        where T : BaseExplosiveConfig
        where W : ExplosiveModel
    {
        protected override void Awake()
        {
            base.Awake();
            Rigidbody.isKinematic = true;
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Enable()
        {
            base.Enable();
            Rigidbody.isKinematic = false;
        }

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            if (!IsEnabled) return;

            if (Config.ExplodeOnImpact && !m_isExploded) Explode();
        }
    }

    public abstract class ThrowableExplosiveDamageSource<T> : ThrowableExplosiveDamageSource<T, ExplosiveModel> where T : BaseExplosiveConfig
    {
    }
}

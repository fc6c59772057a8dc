/*
 * Runs an explosive's fuse and blast. Init loads the lifetime from the config, and FixedUpdate
 * counts it down only while the source is enabled and not yet exploded. At zero, Explode marks the
 * source as exploded, deals damage through its own collider at its position, and calls Destroy.
 * Destroy removes the object and plays the pooled explosion effect and sound at that spot.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public abstract class ExplosiveDamageSource<T, W> : ColliderDamageSource<T>
        where T : BaseExplosiveConfig
        where W : ExplosiveModel
    {
        public W Model { get; set; }
        protected bool IsEnabled { get; private set; }

        protected float m_lifeTime;
        protected bool m_isExploded;

        protected override void Awake()
        {
            base.Awake();
            Collider.enabled = false;
        }

        public override void Enable()
        {
            base.Enable();
            IsEnabled = true;
        }

        public override void Disable()
        {
            base.Disable();
            IsEnabled = false;
        }

        public override void Init()
        {
            base.Init();
            
            // The fuse restarts from the full config lifetime on each Init.
            m_lifeTime = Config.LifeTime;
        }

        public override void Destroy()
        {
            // Unity defers Object.Destroy to the end of the frame, so transform.position is still
            // readable for the effect below.
            Object.Destroy(gameObject);
            
            if (Config.ExplosionEffect.IsNull) return;

            // Disposable Action
            var explosionEffect = BaseVfxPool.Get(Config.ExplosionEffect).Pop();
            explosionEffect.Play(transform.position);
            CombatSounds.PostPlayEvent(Config.ExplosisionEvent, explosionEffect.gameObject);
        }

        protected virtual void FixedUpdate()
        {
            if (!IsEnabled || m_isExploded) return;

            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            m_lifeTime -= Time.deltaTime;

            if (m_lifeTime > 0) return;

            // Example: a LifeTime of 3 with a 0.02 fixed step explodes on about the 150th fixed
            // step after enabling.
            Explode();
        }

        protected virtual void Explode()
        {
            // Set before dealing damage, so the FixedUpdate check and impact handlers that test it
            // do not start a second explosion.
            m_isExploded = true;
            DamageDealer.DealTo(Collider, this, transform.position);
            Destroy();
        }
    }

    /// <summary>
    /// Model component exposing the rigidbody that throw forces are applied to.
    /// </summary>
    public class ExplosiveModel : BaseModel
    {
        [SerializeField] private Rigidbody m_rigidbody;

        public Rigidbody Rigidbody => m_rigidbody;
    }
}

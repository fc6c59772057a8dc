/*
 * Runs a damage source on top of a particle emitter. Init fills the emitter settings from Data,
 * subscribes to collision and expiry events, and pre-fills the pools for the impact and connection
 * effects. Spawn then sets the layer mask and emits. Each raycast hit goes through
 * OnHandleCollisionEvent, then HandleCollision, then the damage dealer, and the outcome is passed
 * to HandleResult or HandleCheck and HandleImpact. When repeated damage is allowed, a list of
 * per-collider cooldowns limits how often a collider is hit, and Update counts it down. Model and
 * Data must be set before Init, and Destroy undoes what Init set up.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Combat.Scripts.Weapons_New.VFX;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class ParticleBullet : BaseDamageSource<ParticleBulletConfig>
    {
        /// <summary>
        /// The shader property ID is resolved once and shared by every instance; it is used to test
        /// and set the connection effect's target vector.
        /// </summary>
        private static readonly int WORLD_SPACE_TARGET_ID = Shader.PropertyToID("WorldSpaceTarget");
        
        /// <summary>
        /// Holds pooled entries that block a collider for Data.DamageCooldown seconds; entries are
        /// added only on the AllowRepeatedDamage path.
        /// </summary>
        private List<DamageCooldown> DamageCooldown { get; } = new();
        public ParticleModel Model { get; set; }
        public ParticleShotData Data { get; set; }
        public override DamageSourceType DamageSourceType => Config.DamageSourceType;

        /// <summary>
        /// Set only when at least one connection sub-effect exposes WorldSpaceTarget, so
        /// m_vfxIndices is non-empty whenever this is true.
        /// </summary>
        private bool m_isConnectionVfxValid;
        private List<int> m_vfxIndices;

        public override void Init()
        {
            // A pooled settings object is filled through Copy from Data.EmitterSettings;
            // HandleSpawn later writes its LayerMask, and Destroy pushes it back to the pool.
            Model.ParticleEmitter.Settings = ObjectPool<ParticleEmitterSettings>.Pop().Copy(Data.EmitterSettings); 
            Model.ParticleEmitter.HandleCollisionEvent += OnHandleCollisionEvent;
            // Expiry damage is opt-in; Destroy checks the same flag so the unsubscribe matches
            // this subscribe.
            if (Data.OutOfRangeDealTo)
            {
                Model.ParticleEmitter.ParticleExpiredEvent += OnParticleExpiredEvent;
            }

            if (Data.ImpactVisualEffect.IsValid)
            {
                // Pre-fills the pool with Population instances so HandleImpact can pop effects
                // during combat.
                BehaviourPool<BaseVfx, BaseVfxPool>.Populate(Data.ImpactVisualEffect.Value, Data.ImpactVisualEffect.Population);
            }

            if (Data.ConnectionVisualEffect.IsValid)
            {
                m_vfxIndices = new List<int>();
                int count = Data.ConnectionVisualEffect.Value.VisualEffects.Length;
                for (int i = 0; i < count; i++)
                {
                    // Only sub-effects that expose the WorldSpaceTarget vector are recorded, and
                    // AttachConnectionVfx sets the target on these indices alone.
                    if (Data.ConnectionVisualEffect.Value.VisualEffects[i].HasVector3(WORLD_SPACE_TARGET_ID))
                    {
                        m_vfxIndices.Add(i);
                        m_isConnectionVfxValid = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deals damage where the particle ended, passing its collision count. ResultPosition may
        /// already have been pinned to a hit point by HandleCheck or HandleResult.
        /// </summary>
        private void OnParticleExpiredEvent(Particle particle)
        {
            DamageDealer.DealToCount = particle.CollisionsCount;
            DamageDealer.DealTo(this, particle.ResultPosition);
            HandleImpact(particle, particle.ResultPosition);
        }

        public void Spawn()
        {
            HandleSpawn();
        }

        private void UpdateCooldown()
        {
            // Iterates backwards so that removing an entry does not skip the next one. Example:
            // with a cooldown of 0.5 and deltaTime of 0.02, an entry is removed and pooled after
            // 25 frames.
            for (int i = DamageCooldown.Count - 1; i >= 0; i--)
            {
                DamageCooldown cooldown = DamageCooldown[i];
                cooldown.Cooldown -= Time.deltaTime;
                if (cooldown.Cooldown <= 0f)
                {
                    DamageCooldown.Remove(cooldown);
                    IgnoreCheckObjectPool<DamageCooldown>.Push(cooldown);
                }
            }
        }

        private void Update()
        {
            UpdateCooldown();
        }

        private void OnHandleCollisionEvent(Particle particle, NonAllocRaycast raycast)
        {
            for (int i = 0; i < raycast.Count; i++)
            {
                Collider other = raycast.Results[i].Collider;
                // Without repeated damage, each particle hits a collider at most once: when
                // particle.Collisions.Add returns false, the hit is skipped.
                if (!Data.AllowRepeatedDamage)
                {
                    if ( !particle.Collisions.Add(other))
                    {
                        continue;
                    }
                }
                
                Vector3 collisionPoint = raycast.Results[i].Point;
                HandleCollision(particle, other, collisionPoint);
                // Example: with MaxCollisionsCount 3, the third counted hit sets LifeTime to
                // MaxLifeTime so the particle expires, and any remaining results in this raycast
                // are ignored.
                if (particle.CollisionsCount >= Data.MaxCollisionsCount)
                {
                    particle.LifeTime = particle.MaxLifeTime;
                    return;
                }
            }
        }

        public override void Destroy()
        {
            ObjectPool<ParticleEmitterSettings>.Push(Model.ParticleEmitter.Settings);
            Model.ParticleEmitter.HandleCollisionEvent -= OnHandleCollisionEvent;
            if (Data.OutOfRangeDealTo)
            {
                Model.ParticleEmitter.ParticleExpiredEvent -= OnParticleExpiredEvent;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Returns false for dead targets, friendly fire and failed propagation. Every other result
        /// passes, including FAILURE_DAMAGE_IGNORED.
        /// </summary>
        private bool Check(BaseDamageDealer.Result check)
        {
            switch (check)
            {
                case BaseDamageDealer.Result.FAILURE_IS_DEAD:
                case BaseDamageDealer.Result.FAILURE_FRIENDLY_FIRE:
                case BaseDamageDealer.Result.FAILURE_FAILED_TO_PROPAGATE:
                {
                    return false;
                }
            }

            return true;
        }
        
        
        /// <summary>
        /// For dead or friendly-fire targets, pins the count to the maximum and records the point.
        /// Ignored damage has no effect. Any other result counts a hit (unless repeated damage is
        /// allowed) and plays the impact.
        /// </summary>
        private void HandleResult(BaseDamageDealer.Result result, Particle particle, Vector3 collisionPoint)
        {
            switch (result)
            {
                case BaseDamageDealer.Result.FAILURE_IS_DEAD:
                case BaseDamageDealer.Result.FAILURE_FRIENDLY_FIRE:
                {
                    particle.CollisionsCount = Data.MaxCollisionsCount;
                    particle.ResultPosition = collisionPoint;
                    HandleImpact(particle, collisionPoint);
                    return;
                }
                case BaseDamageDealer.Result.FAILURE_DAMAGE_IGNORED:
                {
                    break;
                }
                default:
                {
                    if (!Data.AllowRepeatedDamage)
                    {
                        particle.CollisionsCount++;
                    }
                    HandleImpact(particle, collisionPoint);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only for dead and friendly-fire results, after pinning the count and
        /// ResultPosition so the particle stops counting further hits; FAILURE_FAILED_TO_PROPAGATE
        /// returns false and plays no impact.
        /// </summary>
        private bool HandleCheck(BaseDamageDealer.Result result, Particle particle, Vector3 collisionPoint)
        {
            switch (result)
            {
                case BaseDamageDealer.Result.FAILURE_IS_DEAD:
                case BaseDamageDealer.Result.FAILURE_FRIENDLY_FIRE:
                {
                    particle.CollisionsCount = Data.MaxCollisionsCount;
                    particle.ResultPosition = collisionPoint;
                    return true;
                }
            }

            return false;
        }
        
        private void HandleImpact(Particle particle, Vector3 point)
        {
            if (Data.ImpactVisualEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Data.ImpactVisualEffect.Value).Pop().Play(point);
            }

            // The sound is posted on the particle's own effect object, so it plays where that
            // particle is.
            Data.ImpactEvent.Post(particle.Vfx.gameObject, SoundType);
        }

        private void HandleSpawn()
        {
            // Assigned on every spawn so the emitter uses the source's current LayerMask.
            Model.ParticleEmitter.Settings.LayerMask = LayerMask;
            Model.ParticleEmitter.Spawm();
        }
        
        private void HandleCollision(Particle particle, Collider collider, Vector3 collisionPoint)
        {
            if (Data.AllowRepeatedDamage)
            {
                // A dry check runs before any cooldown bookkeeping, so invalid targets never enter
                // the cooldown list.
                BaseDamageDealer.Result check = DamageDealer.Check(collider, this);
                bool isValid = this.Check(check);
                if (!isValid)
                {
                    return;
                }
                
                DamageCooldown cooldown = IgnoreCheckObjectPool<DamageCooldown>.Pop();
                cooldown.Collider = collider;
                cooldown.Cooldown = Data.DamageCooldown;

                // If an equal entry is already cooling down, the new entry goes back to the pool
                // and no damage is dealt. Dead or friendly-fire targets still play an impact.
                if (DamageCooldown.Contains(cooldown))
                {
                    IgnoreCheckObjectPool<DamageCooldown>.Push(cooldown);
                    bool isSpecial = HandleCheck(result: check, particle, collisionPoint);
                    if (isSpecial)
                    {
                        HandleImpact(particle, collisionPoint);
                    }
                    return;
                }
                
                DamageCooldown.Add(cooldown);
            }

            // The damage dealer receives the number of hits this particle has already made before
            // each deal.
            DamageDealer.DealToCount = particle.CollisionsCount;
            BaseDamageDealer.Result result = DamageDealer.TryDealTo(collider, this, collisionPoint);
            
            if (!Check(result))
            {
                if (HandleCheck(result, particle, collisionPoint))
                {
                    HandleImpact(particle, collisionPoint);
                }
                return;
            }
            
            HandleResult(result, particle, collisionPoint);

            if (!m_isConnectionVfxValid)
            {
                return;
            }
            
            AttachConnectionVfx();
            return;

            void AttachConnectionVfx()
            {
                // Exits unless result equals the default value of the Result enum.
                if (result != default) return;
                Vector3 position = particle.Vfx.transform.position;
                var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Data.ConnectionVisualEffect.Value).Pop();
                for (int i = 0; i < m_vfxIndices.Count; i++)
                {
                    int index = m_vfxIndices[i];
                    // Each recorded sub-effect aims at the point on the collider's bounds nearest
                    // the particle at the moment of the hit.
                    vfx.VisualEffects[index].SetVector3(WORLD_SPACE_TARGET_ID, collider.bounds.ClosestPoint(position));
                }
                
                vfx.Play(position);

                // The effect follows the particle while it moves. Both handlers unsubscribe
                // themselves when the particle expires.
                particle.MoveEvent += OnParticleMove;
                particle.ExpiredEvent += OnParticleExpired;
                
                return;

                void OnParticleMove(Particle p)
                {
                    vfx.transform.position = p.Vfx.transform.position;
                }

                void OnParticleExpired(Particle p)
                {
                    p.MoveEvent -= OnParticleMove;
                    p.ExpiredEvent -= OnParticleExpired;
                }
            }
        }
    }
}

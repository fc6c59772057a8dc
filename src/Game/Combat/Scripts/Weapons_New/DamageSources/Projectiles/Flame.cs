/*
 * Drives a particle emitter as a continuous damage source. Init gives the emitter a pooled copy of
 * the configured settings and subscribes to its collision event, and each particle collision then
 * goes through the shared cooldown and hit-count logic. Each particle remembers the colliders it
 * has touched, and its hit count is kept per particle. Destroy returns the settings to the pool
 * and unsubscribes.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New.VFX;

using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class Flame : ContinuousDamageSource<FlameConfig, ParticleModel>
    {
        public override void Init()
        {
            base.Init();

            // A pooled copy rather than the asset's own settings, so the per-frame LayerMask write
            // never changes the shared config.
            Model.ParticleEmitter.Settings = ObjectPool<ParticleEmitterSettings>.Pop().Copy(Config.EmitterSettings);
            Model.ParticleEmitter.HandleCollisionEvent += OnHandleCollisionEvent;
        }
        
        protected override void Tick()
        {
            base.Tick();
            // Applied again every tick so changes to the source's LayerMask reach the emitter.
            Model.ParticleEmitter.Settings.LayerMask = LayerMask;
        }

        private void OnHandleCollisionEvent(Particle particle, NonAllocRaycast raycast)
        {
            for (int i = 0; i < raycast.Count; i++)
            {
                var collider = raycast.Results[i].Collider;
                
                // A particle handles each collider at most once; a failed Add means this particle
                // already dealt with it.
                if (!particle.Collisions.Add(collider))
                {
                    continue;
                }
                
                var collisionPoint = raycast.Results[i].Point;
                // The particle's stored count is passed by ref and written back, so the cap holds
                // across every frame of that particle's flight.
                var result = particle.CollisionsCount;
                HandleCollision(collider, collisionPoint, ref result);
                particle.CollisionsCount = result;

                if (result >= Config.MaxCollisionsCount)
                {
                    // Once the count reaches MaxCollisionsCount, the particle's LifeTime is set to
                    // its MaxLifeTime and its remaining hits from this raycast are skipped.
                    particle.LifeTime = particle.MaxLifeTime;
                    break;
                }
            }
        }

        public override void Destroy()
        {
            Disable();
            // The settings go back to the pool they were popped from in Init.
            ObjectPool<ParticleEmitterSettings>.Push(Model.ParticleEmitter.Settings);
            Model.ParticleEmitter.HandleCollisionEvent -= OnHandleCollisionEvent;

            Destroy(gameObject);
        }

        protected override void AfterEnable()
        {
            base.AfterEnable();
            
            Model.ParticleEmitter.Play();
        }

        protected override void AfterDisable()
        {
            base.AfterDisable();

            Model.ParticleEmitter.Stop();
        }
    }
}

/*
 * Simulates a group of pooled visual effects as script-driven particles. Play starts a timer that
 * makes Update call Spawm in bursts, and Spawm pops a BaseVfx and a Particle record for each shot
 * and adds the record to m_particles. UpdateParticles then moves each record, tests it against the
 * physics scene through one static query buffer shared by all emitters, and stops it when its life
 * runs out. Hits and expiry are reported through two events, and subscribers receive the shared
 * buffer, whose contents are replaced by the next query from any emitter. Stop only halts
 * spawning, and OnDestroy releases whatever is still in flight.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    /// <summary>
    /// Сущность представляющая набор частиц.
    /// Не имееят своей логики перемещения в отличии от <see cref="BaseVfx"/>.
    /// Используется для хранения общих данных для всей группы <see cref="BaseVfx"/> и додолнительных данных.
    /// </summary>
    [ExecuteInEditMode]
    public class ParticleEmitter : MonoBehaviour
    {
        /// <summary>
        /// Capacity passed to the shared NonAllocRaycast buffer created below.
        /// </summary>
        private const int MAX_NON_ALLOC_COUNT = 16;
        /// <summary>
        /// Turns full spread angles and curve values into half values; for example a VAngle of 30
        /// gives a random pitch between -15 and 15 degrees.
        /// </summary>
        private const float HALF = 0.5f;
        
        /// <summary>
        /// Property IDs are looked up once and shared by all emitters; Spawm writes each one only
        /// when the effect's graph exposes it.
        /// </summary>
        private static readonly int LIFE_TIME = Shader.PropertyToID("LifeTime");
        private static readonly int SIZE_OVER_LIFE_TIME = Shader.PropertyToID("SizeOverLifeTime");
        private static readonly int COLOR_OVER_LIFE_TIME = Shader.PropertyToID("ColorOverLifeTime");

        [SerializeField] private ParticleEmitterSettings m_settings;
        /// <summary>
        /// Particles currently in flight; Spawm adds records, and they leave the list when they
        /// stop or are cleared.
        /// </summary>
        [SerializeField] private List<Particle> m_particles;
        /// <summary>
        /// One query buffer shared by every emitter, so its results hold only until the next
        /// HandleCollision call anywhere.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_NON_ALLOC_COUNT);
        
        /// <summary>
        /// Интервал спавна в секундах.
        /// </summary>
        private float m_spawnInterval;

        /// <summary>
        /// Текущее время спавна.
        /// Если больше интервала спавна, производится спавн частиц и сброс.
        /// </summary>
        private float m_spawnIntervalCooldown;

        /// <summary>
        /// Raised only when a query found something; with no subscriber, HandleCollision skips the
        /// physics queries entirely.
        /// </summary>
        public event Action<Particle, NonAllocRaycast> HandleCollisionEvent;
        /// <summary>
        /// Raised once, just before Expire, when a particle's life ends during a move; particles
        /// already past their life are stopped without it.
        /// </summary>
        public event Action<Particle> ParticleExpiredEvent;

        public bool IsPlaying { get; private set; }

        private Action<VisualEffect> Reset { get; set; }
        private Action<VisualEffect> Clear { get; set; }

        private void Awake()
        {
            Reset = vfx =>
            {
                vfx.Stop();
                vfx.transform.position = transform.position;
            };
            
            // The Unity null check skips an effect whose object is already destroyed, and
            // DestroyImmediate with true also allows destroying assets.
            Clear = vfx =>
            {
                if(!vfx)
                    return;

                DestroyImmediate(vfx.gameObject, true);
            };
        }

        public ParticleEmitterSettings Settings
        {
            get => m_settings;
            set => m_settings = value;
        }

        /// <summary>
        /// The spread is a box of Euler angles, not a cone: pitch is uniform in [-xAngle, xAngle]
        /// and yaw in [-yAngle, yAngle], so a corner can reach both limits at once.
        /// </summary>
        private static Quaternion GetRandomRotation(float xAngle, float yAngle, Vector3 forward)
        {
            float x = UnityEngine.Random.Range(-xAngle, xAngle);
            float y = UnityEngine.Random.Range(-yAngle, yAngle);
            
            Quaternion xQuat = Quaternion.Euler(x, y, 0f);
            Quaternion baseRotation = Quaternion.LookRotation(forward);

            // The random tilt is applied in the local frame of the base look rotation, so the
            // angles are measured around forward.
            return baseRotation * xQuat;
        }

        /// <summary>
        /// Spawning runs before movement, so particles created this frame are advanced once in the
        /// same Update.
        /// </summary>
        private void Update()
        {
            UpdateSpawnParticles();
            UpdateParticles();
        }

        /// <summary>
        /// Emits one burst of SpawnCount particles from this transform; it does not check
        /// IsPlaying, so it can also be called directly for a single shot.
        /// </summary>
        public void Spawm()
        {
            Transform localTransform = transform;
            
            float vAngle = Settings.VAngle * HALF;
            float hAngle = Settings.HAngle * HALF;
            
            for (int i = 0; i < Settings.SpawnCount; i++)
            {
                float speed = Settings.Speed.Random();

                // Life is the time needed to cover a random distance at this particle's speed,
                // scaled by LifeTimeFactor; a distance of 12 at speed 24 with factor 1 gives 0.5
                // seconds.
                float lifeTime = Settings.Distance.Random() / speed * Settings.LifeTimeFactor;

                Vector3 forward = localTransform.forward;
                Quaternion random = GetRandomRotation(vAngle, hAngle, forward);

                Vector3 position = localTransform.position;
                // The random rotation already includes the emitter's facing, so rotating world
                // forward by it gives the particle's world direction.
                forward = random * Vector3.forward;
                
                // Each particle borrows a pooled effect for the prefab, and only the first
                // VisualEffect on it gets the curve, gradient and lifetime.
                BaseVfx baseVfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Settings.VfxPrefab).Pop();
                VisualEffect visualEffect = baseVfx.VisualEffects[0];
                Transform visualEffectTransform = visualEffect.transform;
                
                if (visualEffect.HasAnimationCurve(SIZE_OVER_LIFE_TIME))
                    visualEffect.SetAnimationCurve(SIZE_OVER_LIFE_TIME, Settings.SizeOverLifeTime);
                
                if (visualEffect.HasGradient(COLOR_OVER_LIFE_TIME))
                    visualEffect.SetGradient(COLOR_OVER_LIFE_TIME, Settings.ColorOverLifeTime);

                if (visualEffect.HasFloat(LIFE_TIME))
                    visualEffect.SetFloat(LIFE_TIME, lifeTime);

                visualEffectTransform.position = position;
                visualEffectTransform.rotation = random;

                baseVfx.Play();

                // Velocity is the unit direction times speed in units per second; UpdateParticles
                // scales each step by VelocityOverLifeTime.
                forward *= speed;
                // Side offsets are taken from the rotated effect's axes and stored at full size;
                // UpdateParticles multiplies them by the offset curves at each age.
                Vector3 up = visualEffectTransform.up * Settings.YOffset;
                Vector3 right = visualEffectTransform.right * Settings.XOffset;

                // Pooled records keep old values, so every field and the collision list are reset
                // here.
                Particle particle = ObjectPool<Particle>.Pop();
                particle.Up = up;
                particle.Right = right;
                particle.Position = position;
                particle.ResultPosition = position;
                particle.Velocity = forward;
                particle.LifeTime = 0f;
                particle.MaxLifeTime = lifeTime;
                particle.Vfx = baseVfx;
                particle.CollisionsCount = 0;
                particle.Collisions.Clear();

                // Links the record to its effect's release, so OnVfxReleased runs when the effect
                // goes back to its pool.
                baseVfx.ReleaseEvent += particle.OnVfxReleased;

                m_particles.Add(particle);
            }
        }

        private void UpdateSpawnParticles()
        {
            if (!IsPlaying)
                return;

            m_spawnIntervalCooldown += Time.deltaTime;

            if (m_spawnIntervalCooldown < m_spawnInterval)
                return;

            Spawm();
            // Spawns at most one burst per frame and keeps only the remainder; with an interval of
            // 0.1 and 0.25 seconds accumulated, one burst is spawned and 0.05 carries over.
            m_spawnIntervalCooldown %= m_spawnInterval;
        }

        private void HandleCollision(ref Particle particle, float timeFactor, Vector3 direction, float magnitude)
        {
            // The collision radius is half the curve value at the particle's age, so the curve is
            // sized as a diameter.
            float CalcRadius(float factor) => Settings.CollisionSizeOverLifeTime.Evaluate(factor) * HALF;
            
            void OverlapCollisionDetection(Particle _particle, float _timeFactor) => NON_ALLOC_RAYCAST.SphereOverlap(_particle.ResultPosition, CalcRadius(_timeFactor), Settings.LayerMask);
            // The ray is lengthened by the radius so that it reaches the front of the particle's
            // sphere at the end of the step.
            void RayCollisionDetection(Particle _particle, Vector3 _direction, float _magnitude, float _timeFactor) => NON_ALLOC_RAYCAST.RayCast(_particle.ResultPosition, _direction, _magnitude + CalcRadius(_timeFactor), Settings.LayerMask);
            void SphereCollisionDetection(Particle _particle, Vector3 _direction, float _magnitude, float _timeFactor) => NON_ALLOC_RAYCAST.SphereCast( _particle.ResultPosition, _direction, CalcRadius(_timeFactor), _magnitude, Settings.LayerMask);

            if (HandleCollisionEvent == null)
                return;

            // The buffer is cleared once before the switch, so the combined modes run both queries
            // into the same buffer before the result is checked.
            NON_ALLOC_RAYCAST.Clear();

            // A mode not listed here runs no query, so nothing is reported for it.
            switch (Settings.CollisionMode)
            {
                case ParticleEmitterSettings.CollisionDetectionMode.RAY_CAST:
                    RayCollisionDetection(particle, direction, magnitude, timeFactor);
                    break;
                case ParticleEmitterSettings.CollisionDetectionMode.SPHERE_CAST:
                    SphereCollisionDetection(particle, direction, magnitude, timeFactor);
                    break;
                case ParticleEmitterSettings.CollisionDetectionMode.OVERLAP:
                    OverlapCollisionDetection(particle, timeFactor);
                    break;
                case ParticleEmitterSettings.CollisionDetectionMode.OVERLAP_RAY_CAST:
                    OverlapCollisionDetection(particle, timeFactor);
                    RayCollisionDetection(particle, direction, magnitude, timeFactor);
                    break;
                
                case ParticleEmitterSettings.CollisionDetectionMode.OVERLAP_SPHERE_CAST:
                    OverlapCollisionDetection(particle, timeFactor);
                    SphereCollisionDetection(particle, direction, magnitude, timeFactor);
                    break;
            }

            if (NON_ALLOC_RAYCAST.NotEmpty)
                HandleCollisionEvent?.Invoke(particle, NON_ALLOC_RAYCAST);
        }

        /// <summary>
        /// Walks the list from the end because StopParticle removes the current record.
        /// </summary>
        private void UpdateParticles()
        {
            bool CheckLifeTime(Particle particle) => particle.MaxLifeTime > particle.LifeTime;

            void StopParticle(Particle particle)
            {
                particle.Vfx.Stop();
                particle.Vfx.Release();
                m_particles.Remove(particle);
            }
            
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                Particle particle = m_particles[i];

                // Normalized age, 0 at spawn and reaching 1 at MaxLifeTime; every over-life curve
                // is sampled with it.
                float timeFactor = particle.LifeTime / particle.MaxLifeTime;

                Vector3 yOffset = particle.Up * Settings.YOffsetOverLifeTime.Evaluate(timeFactor);
                Vector3 xOffset = particle.Right * Settings.XOffsetOverLifeTime.Evaluate(timeFactor);
                
                // Position holds the path without offsets and ResultPosition the drawn point.
                // Offsets are added fresh each frame rather than accumulated, so a curve that
                // returns to 0 brings the particle back onto its path.
                Vector3 normalPosition = particle.Position + particle.Velocity * (Time.deltaTime * Settings.VelocityOverLifeTime.Evaluate(timeFactor));
                Vector3 resultPosition = normalPosition + yOffset + xOffset;

                // The step from last frame's drawn point to the new one drives both the collision
                // test and the facing.
                Vector3 direction = resultPosition - particle.ResultPosition;
                float magnitude = direction.magnitude;
                Vector3 directionNormalized = direction.normalized;
                Transform vfxTransform = particle.Vfx.transform;
                
                // Collision runs before the life check, so a particle is still tested in the frame
                // it is removed.
                HandleCollision(ref particle, timeFactor, directionNormalized, magnitude);

                // A record whose life has already run out is stopped at its last drawn point,
                // without moving and without ParticleExpiredEvent.
                if (!CheckLifeTime(particle))
                {
                    vfxTransform.position = particle.ResultPosition;

                    StopParticle(particle);
                    continue;
                }

                Quaternion rotation = Quaternion.LookRotation(directionNormalized);

                particle.Position = normalPosition;
                particle.ResultPosition = resultPosition;
                // Age advances after the move, so the check below catches the frame in which it
                // crosses MaxLifeTime; with MaxLifeTime 0.5 and 0.2-second frames, that happens on
                // the third update.
                particle.LifeTime += Time.deltaTime;

                vfxTransform.position = particle.ResultPosition;
                vfxTransform.rotation = rotation;

                if (CheckLifeTime(particle))
                    continue;

                ParticleExpiredEvent?.Invoke(particle);
                
                particle.Expire();
                StopParticle(particle);
            }
        }

        /// <summary>
        /// The interval shrinks as the fastest speed grows: SpawnInterval 2 with Speed.Max 10 gives
        /// one burst every 0.2 seconds.
        /// </summary>
        public void Play()
        {
            IsPlaying = true;
            
            m_spawnInterval = Settings.SpawnInterval / Settings.Speed.Max;
            // Starting the cooldown at the full interval makes the first Update after Play spawn
            // at once.
            m_spawnIntervalCooldown = m_spawnInterval;
        }

        /// <summary>
        /// Only spawning stops; particles in flight keep moving until their life ends.
        /// </summary>
        public void Stop()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Records whose effect is gone go straight back to ObjectPool, the others have their
        /// effect stopped and released, and the list is emptied either way.
        /// </summary>
        private void ClearParticles(List<Particle> particles)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle particle = particles[i];

                if (!particle.Vfx)
                {
                    ObjectPool<Particle>.Push(particle);
                    continue;
                }
                
                particle.Vfx.Stop();
                particle.Vfx.Release();
            }

            particles.Clear();
        }

        /// <summary>
        /// Releases the effects still in flight when the emitter is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            ClearParticles(m_particles);
        }
    }
}

/*
 * Plays pooled VisualEffect instances and tracks each play as a VisualEffectParticle record.
 * VisualEffectHandlerSettings.GetHandler keeps one handler per prefab in a static Map; it creates
 * a new root GameObject on first request and drops the entry when that handler is destroyed. A
 * handler's Play takes an instance from its pool, applies the settings and adds a record to the
 * active list. Update ages the active records and moves expired or stopped ones to the stop list.
 * Each stopped record waits for its effect to empty or for its removal delay; the instance is then
 * deactivated and pooled, and the record is returned to ObjectPool.
 */
using System;
using System.Collections.Generic;
using General.DataStructures;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    [Serializable]
    public class VisualEffectHandlerSettings
    {
        [SerializeField] private bool m_lifeTimeFromEffect;
        /// <summary>
        /// The inspector keeps the lifetime at 0.02 seconds or more; assignments from code are not
        /// limited.
        /// </summary>
        [SerializeField, Min(0.02f)] private float m_lifeTime;
        [SerializeField, Min(0f)] private float m_stopRemoveDelay;
        [SerializeField] private bool m_stopWaitToFinish;
        [SerializeField] private AnimationCurve m_sizeOverLifeTime = AnimationCurve.Constant(0,1,1);
        [SerializeField] private Gradient m_colorOverLifeTime;
        [SerializeField] private VisualEffect m_vfxPrefab;
        /// <summary>
        /// Within this class, only the flag constructor and Copy assign it.
        /// </summary>
        [SerializeField] private bool m_isValid;

        public bool IsValid => m_isValid;
        
        public bool LifeTimeFromEffect
        {
            get => m_lifeTimeFromEffect;
            set => m_lifeTimeFromEffect = value;
        }

        public float RemoveDelay
        {
            get => m_stopRemoveDelay;
            set => m_stopRemoveDelay = value;
        }

        public bool WaitForParticleToFinish
        {
            get => m_stopWaitToFinish;
            set => m_stopWaitToFinish = value;
        }

        public AnimationCurve SizeOverLifeTime
        {
            get => m_sizeOverLifeTime;
            set => m_sizeOverLifeTime = value;
        }

        public Gradient ColorOverLifeTime
        {
            get => m_colorOverLifeTime;
            set => m_colorOverLifeTime = value;
        }

        public VisualEffect VfxPrefab
        {
            get => m_vfxPrefab;
            set => m_vfxPrefab = value;
        }

        public float LifeTime
        {
            get => m_lifeTime;
            set => m_lifeTime = value;
        }

        public VisualEffectHandlerSettings()
        {
        }

        /// <summary>
        /// Other fields keep their initial values, so LifeTime is 0 and the size curve stays the
        /// constant 1 until set.
        /// </summary>
        public VisualEffectHandlerSettings(bool lifeTimeFromEffect)
        {
            m_lifeTimeFromEffect = lifeTimeFromEffect;
            m_isValid = false;
        }

        public VisualEffectHandlerSettings(VisualEffectHandlerSettings settings)
        {
            Copy(settings);
        }

        /// <summary>
        /// The curve, gradient and prefab are references, so the copy shares them with the source;
        /// the method returns this for chaining.
        /// </summary>
        public VisualEffectHandlerSettings Copy(VisualEffectHandlerSettings settings)
        {
            LifeTimeFromEffect = settings.LifeTimeFromEffect;
            LifeTime = settings.LifeTime;
            RemoveDelay = settings.RemoveDelay; 
            WaitForParticleToFinish = settings.WaitForParticleToFinish;
            SizeOverLifeTime = settings.SizeOverLifeTime;
            ColorOverLifeTime = settings.ColorOverLifeTime;
            VfxPrefab = settings.VfxPrefab;
            m_isValid = settings.IsValid;

            return this;
        }

        private bool ValidateVisualEffect()
        {
            return VfxPrefab != null;
        }
        
        /// <summary>
        /// A second call with the same prefab returns the existing handler, so all settings that
        /// use that prefab share one pool.
        /// </summary>
        public VisualEffectHandler GetHandler()
        {
            if (Map<VisualEffect, VisualEffectHandler>.Contains(VfxPrefab))
                return Map<VisualEffect, VisualEffectHandler>.Get(VfxPrefab);
            
            // The handler is a new root object, so its local position and rotation are also its
            // world ones.
            VisualEffectHandler handler = new GameObject($"VFX-HANDLER->{VfxPrefab.name}").AddComponent<VisualEffectHandler>();
            Transform transform = handler.transform;
            
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            // Captured so that the removal below uses the key the handler was added under, even if
            // VfxPrefab is reassigned later.
            var prefab = VfxPrefab;

            Map<VisualEffect, VisualEffectHandler>.Add(prefab, handler);

            // Unregistering on destroy makes the next GetHandler call for this prefab build a new
            // handler.
            handler.DestroyEvent += () => Map<VisualEffect, VisualEffectHandler>.Remove(prefab);
            
            return handler;
        }
    }

    /// <summary>
    /// Per-play record. Records are pooled and Play clears the three callback fields, so
    /// subscriptions last for one play only.
    /// </summary>
    [Serializable]
    public class VisualEffectParticle
    {
        public float MaxLifeTime { get; set; }
        public float LifeTime { get; set; }
        /// <summary>
        /// Counts down in seconds once the record is stopped, unless WaitForParticleToFinish is
        /// set.
        /// </summary>
        public float RemoveDelay { get; set; }
        public VisualEffect Vfx { get; set; }
        public VisualEffectHandlerSettings Settings { get; set; }

        /// <summary>
        /// Raised every frame while the record is active, including the frame in which it is
        /// stopped.
        /// </summary>
        public Action<VisualEffectParticle> AliveTickEvent;
        /// <summary>
        /// Raised every frame while the record waits in the stop list.
        /// </summary>
        public Action<VisualEffectParticle> StopTickEvent;
        /// <summary>
        /// Raised once, just before the instance is reset, deactivated and pooled.
        /// </summary>
        public Action<VisualEffectParticle> ReleaseEvent;
    }
    
    [ExecuteInEditMode]
    public class VisualEffectHandler : MonoBehaviour
    {
        /// <summary>
        /// Holds inactive instances; Play pops from it, passing a factory that instantiates the
        /// prefab under this handler.
        /// </summary>
        [SerializeField] private VisualEffectPool m_vfxPool = new VisualEffectPool();

        [SerializeField] private List<VisualEffectParticle> m_particles = new List<VisualEffectParticle>();
        /// <summary>
        /// Stop moves a record from the active list to this one, so a record sits in at most one of
        /// the two lists.
        /// </summary>
        [SerializeField] private List<VisualEffectParticle> m_stopParticles = new List<VisualEffectParticle>();
        
        private static readonly int LIFE_TIME = Shader.PropertyToID("LifeTime");
        private static readonly int SIZE_OVER_LIFE_TIME = Shader.PropertyToID("SizeOverLifeTime");
        private static readonly int COLOR_OVER_LIFE_TIME = Shader.PropertyToID("ColorOverLifeTime");
        
        private Action<VisualEffect> Reset { get; set; }
        private Action<VisualEffect> Clear { get; set; }

        private void Awake()
        {
            Reset = vfx =>
            {
                vfx.Stop();
                vfx.transform.position = transform.position;
            };
            
            // ClearPool uses this to destroy pooled instances outright, assets included.
            Clear = vfx => DestroyImmediate(vfx.gameObject, true);
        }

        public event Action DestroyEvent;

        /// <summary>
        /// Aging runs first, so a record that expires this frame gets its first stop tick in the
        /// same Update; with no delay and no wait, it is released at once.
        /// </summary>
        private void Update()
        {
            UpdateParticles();
            UpdateStopVfx();
        }

        /// <summary>
        /// Uses the parent's pose at the moment of the call; the instance is not parented to it and
        /// does not follow it.
        /// </summary>
        public VisualEffectParticle Play(Transform parent, VisualEffectHandlerSettings settings)
        {
            VisualEffectParticle particle = Play(parent.position, parent.rotation, settings);
            particle.ReleaseEvent += ReleaseEvent;

            return particle;
        }

        /// <summary>
        /// Moves the instance to the scene root before it is deactivated and pooled.
        /// </summary>
        private static void ReleaseEvent(VisualEffectParticle vfx)
        {
            vfx.Vfx.transform.SetParent(null);
        }

        /// <summary>
        /// Проигрывает визуальный эффект
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="settings"></param>
        /// <returns> Жизненый цикл визуального эффекта </returns>
        public VisualEffectParticle Play(Vector3 position, Quaternion rotation, VisualEffectHandlerSettings settings)
        {
            // The lifetime from the settings becomes MaxLifeTime, and it is written to the effect
            // only when LifeTimeFromEffect is off.
            float lifeTime = settings.LifeTime;

            var vfx = m_vfxPool.Pop(() => Instantiate(settings.VfxPrefab, transform));
            
            if (vfx.HasAnimationCurve(SIZE_OVER_LIFE_TIME))
                vfx.SetAnimationCurve(SIZE_OVER_LIFE_TIME, settings.SizeOverLifeTime);
            
            if (vfx.HasGradient(COLOR_OVER_LIFE_TIME))
                vfx.SetGradient(COLOR_OVER_LIFE_TIME, settings.ColorOverLifeTime);

            if (!settings.LifeTimeFromEffect)
                if (vfx.HasFloat(LIFE_TIME))
                    vfx.SetFloat(LIFE_TIME, lifeTime);

            Transform vfxTransform = vfx.transform;
            vfxTransform.position = position;
            vfxTransform.rotation = rotation;
            // Released instances are deactivated, so the object is switched back on before
            // playing.
            vfx.gameObject.SetActive(true);
            vfx.Play();
            
            // Pooled records keep old values and callbacks, so every field is reset before reuse.
            VisualEffectParticle particle = ObjectPool<VisualEffectParticle>.Pop();
            particle.AliveTickEvent = null;
            particle.StopTickEvent = null;
            particle.ReleaseEvent = null;
            particle.LifeTime = 0f;
            particle.RemoveDelay = settings.RemoveDelay;
            particle.MaxLifeTime = lifeTime;
            particle.Vfx = vfx;
            particle.Settings = settings;
            
            m_particles.Add(particle);

            return particle;
        }

        public void Stop(VisualEffectParticle particle)
        {
            // Records that are not active, such as ones already stopped, are ignored, so a
            // repeated Stop does not add a record twice.
            if (!m_particles.Contains(particle))
                return;
            
            // Stopping only halts spawning; particles already alive keep playing during the
            // removal phase.
            particle.Vfx.Stop();
            m_stopParticles.Add(particle); 
            m_particles.Remove(particle);
        }

        private void UpdateStopVfx()
        {
            // ReleaseEvent runs first, while the instance is still active. Afterwards the record
            // is back in ObjectPool and a later Play may hand it out again, so callers should not
            // keep using it.
            void Release(VisualEffectParticle particle)
            {
                particle.ReleaseEvent?.Invoke(particle);
                particle.Vfx.Reinit();
                particle.Vfx.gameObject.SetActive(false);
                m_vfxPool.Push(particle.Vfx);
                m_stopParticles.Remove(particle);
                
                ObjectPool<VisualEffectParticle>.Push(particle);
            }
            
            for (int i = m_stopParticles.Count - 1; i >= 0; i--)
            {
                VisualEffectParticle particle = m_stopParticles[i];
                
                particle.StopTickEvent?.Invoke(particle);
                
                VisualEffectHandlerSettings settings = particle.Settings;
                VisualEffect vfx = particle.Vfx;
                
                // In this mode RemoveDelay is ignored, and the record waits until the effect
                // reports no live particles.
                if (settings.WaitForParticleToFinish)
                {
                    if (vfx.aliveParticleCount == 0)
                        Release(particle);
                    
                    continue;
                }
                
                // The delay counts down by frame time; a RemoveDelay of 0.5 at 0.02-second frames
                // releases the instance after 25 updates.
                particle.RemoveDelay -= Time.deltaTime;

                if (particle.RemoveDelay > 0f)
                    continue;
                
                Release(particle);
            }
        }
        
        private void UpdateParticles()
        {
            bool CheckLifeTime(VisualEffectParticle particle)
            {
                // With LifeTimeFromEffect, the record lives while the effect has particles; the
                // LifeTime <= 0 test keeps it alive on its first tick, when a just-played effect
                // can still report 0.
                if (particle.Settings.LifeTimeFromEffect)
                    return particle.Vfx.aliveParticleCount > 0 || particle.LifeTime <= 0f;

                // Otherwise it lives while LifeTime < MaxLifeTime; a 1-second life at 0.02-second
                // frames is stopped on about the 51st update.
                return particle.MaxLifeTime > particle.LifeTime;
            }
            
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                VisualEffectParticle particle = m_particles[i];
                
                particle.AliveTickEvent?.Invoke(particle);
                
                if (!CheckLifeTime(particle))
                {
                    Stop(particle);
                    continue;
                }

                particle.LifeTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Destroys the pooled instances and the instances in both record lists, and returns the
        /// records to ObjectPool.
        /// </summary>
        private void ClearPool()
        {
            m_vfxPool.Clear(Clear);
            ClearParticles(m_particles);
            ClearParticles(m_stopParticles);
        }

        private void ClearParticles(List<VisualEffectParticle> particles)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                VisualEffectParticle particle = particles[i];
                
                // The Unity null check skips instances that are already destroyed.
                if(particle.Vfx)
                    DestroyImmediate(particle.Vfx.gameObject);
                
                ObjectPool<VisualEffectParticle>.Push(particle);
            }
            
            particles.Clear();
        }

        private void OnDestroy()
        {
            // DestroyEvent runs first, so the prefab's Map entry is removed before cleanup.
            DestroyEvent?.Invoke();
            ClearPool();
        }
    }
    
}

/*
 * Drives the status-effect visuals and sounds for one damageable. On enable, it reads the
 * damageable's current flag set, subscribes to that damageable's status events on the event bus,
 * and plays the effect for each set bit. State events schedule a coroutine that waits one frame,
 * XORs the stored flags with the new ones, and plays or stops each changed bit; activation events
 * refresh types that are already applied. Elements from the four serialized arrays are registered
 * in a dictionary by type in Awake, started in a stopped state, and released in OnDestroy. Each
 * element renders one status type as a pooled VFX, a mesh-fed VFX, a shield with end and on-hit
 * effects, or a shader keyword swap on customization materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Sound;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.VFX;
using VfxPool = Game.Combat.Scripts.Weapons_New.BehaviourPool<Game.Combat.Scripts.Weapons_New.VFX.BaseVfx, Game.Combat.Scripts.Weapons_New.BaseVfxPool>;

namespace Game.General.Scripts.Player
{
    public class StatusEffectVFXComponent : MonoBehaviour
    {
        private StatusEffectType m_statusEffectType;
        
        [FormerlySerializedAs("Damageable")]
        [SerializeField] private BaseDamageable m_damageable;
        
        [SerializeField]
        [FormerlySerializedAs("SoundConfig")]
        private StatusEffectSoundConfig m_soundConfig;

        [SerializeField] private CustomizationLogic m_customizationLogic;
        
        [SerializeField] private StatusEffectShaderVFXElement[] m_shaderVfx;
        [SerializeField] private StatusEffectVFXElement[] m_vfx;
        [SerializeField] private StatusEffectMeshVFXElement[] m_meshVfx;
        [SerializeField] private StatusEffectShieldVFXElement[] m_shieldVfx;
        
        /// <summary>
        /// Keeps at most one UpdateStates coroutine pending, so several state events in the same
        /// frame collapse into a single diff pass.
        /// </summary>
        private bool m_isCoroutineStarted;
        /// <summary>
        /// The flag set this component last applied. UpdateStates compares it with the provider's
        /// flags to find changes, and OnDisable uses it to stop whatever is playing.
        /// </summary>
        private StatusEffectType m_typeFlags;

        /// <summary>
        /// Keyed by each element's Type across all four arrays. Dictionary.Add in Awake throws if
        /// two elements share a type.
        /// </summary>
        private Dictionary<StatusEffectType, BaseStatusEffectVFXElement> m_vfxDict;

        /// <summary>
        /// Awake and OnDestroy both walk the elements through this array of arrays, so an element
        /// kind left out here is never initialised or released.
        /// </summary>
        private BaseStatusEffectVFXElement[][] GetVfxArrays()
        {
            return new BaseStatusEffectVFXElement[][]
            {
                m_vfx,
                m_meshVfx,
                m_shieldVfx,
                m_shaderVfx
            };
        }

        public void Awake()
        {
            m_vfxDict = new Dictionary<StatusEffectType, BaseStatusEffectVFXElement>();
            var vfxArrays = GetVfxArrays();
            // Shader elements need CustomizationLogic before any Play or Stop, because both call
            // UpdateMaterials on it.
            for (int i = 0; i < m_shaderVfx.Length; i++)
            {
                m_shaderVfx[i].CustomizationLogic = m_customizationLogic;
            }

            for (int i = 0; i < vfxArrays.Length; i++)
            {
                foreach (var vfx in vfxArrays[i])
                {
                    vfx.Init();
                    // Force-stopping right after Init makes every element start stopped, so only
                    // OnEnable's PlayEffectsOnEnable turns effects on.
                    vfx.ForceStop();
                    m_vfxDict.Add(vfx.Type, vfx);
                }
            }
        }

        public void OnDestroy()
        {
            foreach (var vfxArray in GetVfxArrays())
            {
                foreach (var vfx in vfxArray)
                {
                    vfx.ForceStop();
                    vfx.Release();
                    m_vfxDict.Remove(vfx.Type);
                }
            }
        }

        /// <summary>
        /// Stops only the types recorded in m_typeFlags, i.e. what this component itself started,
        /// not the provider's current set.
        /// </summary>
        private void ForceStopEffectsOnDisable()
        {
            var typeFlags = m_typeFlags;
            while (typeFlags != 0)
            {
                // x & -x isolates the lowest set bit. For flags 6 (0b110), -6 ends in ...010, so
                // the part is 2; subtracting leaves 4, then 0. The loop runs once per set bit.
                var flagPart = (StatusEffectType)((int)typeFlags & -(int)typeFlags);
                ForceStopEffects(flagPart);
                typeFlags -= flagPart;
            }
        }

        private void PlayEffectsOnEnable()
        {
            var typeFlags = m_damageable.StatusEffectTypeProvider.GetFlags();
            while (typeFlags != 0)
            {
                var flagPart = (StatusEffectType)((int)typeFlags & -(int)typeFlags);
                PlayEffects(flagPart);
                typeFlags -= flagPart;
            }
        }

        public void OnEnable()
        {
            // Recorded before subscribing, so the first UpdateStates diffs against exactly the set
            // that PlayEffectsOnEnable is about to play.
            m_typeFlags = m_damageable.StatusEffectTypeProvider.GetFlags();
            EventBus.WithContext(m_damageable).AddListener(StatusEffectEvents.STATUS_STATE_ACTIVE, OnStateChanged);
            EventBus.WithContext(m_damageable).AddListener(StatusEffectEvents.STATUS_STATE_INACTIVE, OnStateChanged);
            EventBus.WithContext(m_damageable).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnEffectActivated);
            PlayEffectsOnEnable();
        }

        public void OnDisable()
        {
            EventBus.WithContext(m_damageable).RemoveListener(StatusEffectEvents.STATUS_STATE_ACTIVE, OnStateChanged);
            EventBus.WithContext(m_damageable).RemoveListener(StatusEffectEvents.STATUS_STATE_INACTIVE, OnStateChanged);
            EventBus.WithContext(m_damageable).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnEffectActivated);
            ForceStopEffectsOnDisable();
            // StopAllCoroutines can kill a pending UpdateStates before it clears the guard. The
            // reset below is needed, or OnStateChanged would never start another pass.
            StopAllCoroutines();
            m_isCoroutineStarted = false;
        }

        /// <summary>
        /// The event's type is ignored: the coroutine re-reads the whole flag set, so active and
        /// inactive events are handled the same way.
        /// </summary>
        private void OnStateChanged(StatusEffectType type)
        {
            if (m_isCoroutineStarted)
            {
                return;
            }

            StartCoroutine(UpdateStates());
        }

        private IEnumerator UpdateStates()
        {
            m_isCoroutineStarted = true;
            // Waiting one frame batches all state events of the current frame into one comparison.
            yield return null;
            var typeFlags = m_damageable.StatusEffectTypeProvider.GetFlags();
            // Example: stored 0b0101 and new 0b0110 give a diff of 0b0011. Bit 1 is in the new
            // set, so it plays; bit 0 is not, so it stops. Unchanged bit 2 is left alone.
            var diff = m_typeFlags ^ typeFlags;
            while (diff != 0)
            {
                var flagPart = (StatusEffectType)((int)diff & -(int)diff);
                if(typeFlags.HasFlag(flagPart))
                {
                    PlayEffects(flagPart);
                }
                else
                {
                    StopEffects(flagPart);
                }
                diff -= flagPart;
            }
            m_typeFlags = typeFlags;
            m_isCoroutineStarted = false;
        }
        
        /// <summary>
        /// A type with no VFX element or no sound entry is skipped for that part, so sound and
        /// visuals are looked up independently.
        /// </summary>
        private void PlayEffects(StatusEffectType type)
        {
            if (m_vfxDict.ContainsKey(type))
            {
                m_vfxDict[type].Play();
            }

            if (m_soundConfig.SoundDict.ContainsKey(type))
            {
                CombatSounds.PostPlayEvent(m_soundConfig.SoundDict[type].StartEvent, gameObject);
            }
        }
        
        /// <summary>
        /// A refresh posts the sound config's AttachEvent, not StartEvent, and calls the element's
        /// Refresh, which by default replays the effect.
        /// </summary>
        private void RefreshEffects(StatusEffectType type)
        {
            if (m_vfxDict.ContainsKey(type))
            {
                m_vfxDict[type].Refresh();
            }

            if (m_soundConfig.SoundDict.ContainsKey(type))
            {
                CombatSounds.PostPlayEvent(m_soundConfig.SoundDict[type].AttachEvent, gameObject);
            }
        }

        private void StopEffects(StatusEffectType type)
        {
            if (m_vfxDict.ContainsKey(type))
            {
                m_vfxDict[type].Stop();
            }
            
            if (m_soundConfig.SoundDict.ContainsKey(type))
            {
                CombatSounds.PostStopEvent(m_soundConfig.SoundDict[type].StopEvent, gameObject);
            }
        }
        
        /// <summary>
        /// Differs from StopEffects only in calling the element's ForceStop; the sound side posts
        /// the same StopEvent.
        /// </summary>
        private void ForceStopEffects(StatusEffectType type)
        {
            if (m_vfxDict.ContainsKey(type))
            {
                m_vfxDict[type].ForceStop();
            }
            
            if (m_soundConfig.SoundDict.ContainsKey(type))
            {
                CombatSounds.PostStopEvent(m_soundConfig.SoundDict[type].StopEvent, gameObject);
            }
        }

        /// <summary>
        /// Refreshes only types already in the applied set; a newly activated type is left to the
        /// pending UpdateStates pass to play.
        /// </summary>
        private void OnEffectActivated(BaseStatusEffectEventArgs args)
        {
            var type = args.StatusEffectType;
            if (m_typeFlags.HasFlag(type))
            {
                RefreshEffects(type);
            }
        }
    }

    /// <summary>
    /// One visual for a single status type. Subclasses implement Init, Release, Play and Stop;
    /// ForceStop defaults to Stop and Refresh defaults to Play.
    /// </summary>
    [Serializable]
    public abstract class BaseStatusEffectVFXElement
    {
        [SerializeField] private StatusEffectType m_type;

        public StatusEffectType Type => m_type;

        /// <summary>
        /// Counts set bits by clearing the lowest one each pass: 0b1010 becomes 0b1000, then 0, so
        /// the count is 2.
        /// </summary>
        private static int GetNumPopulationCount(StatusEffectType n)
        {
            var count = 0;
            while (n != 0)
            {
                n = n & (n - 1);
                count++;
            }

            return count;
        }

        /// <summary>
        /// True when m_type has zero or one bit set. The component looks elements up by single bits
        /// only, so an element whose type has several bits would never be played.
        /// </summary>
        private bool OnTypeChanged()
        {
            return GetNumPopulationCount(m_type) <= 1;
        }

        public abstract void Init();
        
        public abstract void Release();

        public abstract void Play();

        public virtual void ForceStop()
        {
            Stop();
        }

        public virtual void Refresh()
        {
            Play();
        }
        
        public abstract void Stop();
    }

    [Serializable]
    public class StatusEffectVFXElement : BaseStatusEffectVFXElement
    {
        /// <summary>
        /// Every method returns early when this prefab is null, which makes an element without a
        /// prefab inert.
        /// </summary>
        [SerializeField] protected UserManagedVfxNullable m_effectPrefab;
        [SerializeField] protected Transform m_container;
        protected BaseVfx m_effect;

        /// <summary>
        /// Pops an instance from the pool for the prototype, parents it under the given transform,
        /// and resets its local transform so it sits at the container's origin with unit scale.
        /// </summary>
        protected BaseVfx GetVfx(BaseVfx prototype, Transform transform)
        {
            var vfx = VfxPool.Get(prototype).Pop();
            vfx.SetParent(transform);
            var tr = vfx.transform;
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;
            return vfx;
        }

        public override void Init()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect = GetVfx(m_effectPrefab.Value, m_container);
        }

        public override void Release()
        {
            if (m_effectPrefab.IsNull) return;
            // Returns the instance only when the pool holds an entry for this prefab.
            if (VfxPool.Contains(m_effectPrefab))
            {
                m_effect.Release();
            }
        }

        public override void Play()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect.Play();
        }

        public override void Stop()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect.Stop();
        }
    }

    [Serializable]
    public class StatusEffectMeshVFXElement : StatusEffectVFXElement
    {
        /// <summary>
        /// Shader property IDs are resolved once and shared by all mesh elements.
        /// </summary>
        private static readonly int CREATURE_MESH = Shader.PropertyToID("Mesh");
        private static readonly int SPAWN_COUNT = Shader.PropertyToID("Spawn");
        [SerializeField] private Mesh m_mesh;
        [SerializeField] private float m_spawn;
        
        public override void Init()
        {
            base.Init();
            if (m_effectPrefab.IsNull) return;
            // base.Init has just created m_effect. The first VisualEffect on it gets the mesh and
            // spawn value once, at init, not on each play.
            var vfx = m_effect.VisualEffects[0];
            vfx.SetMesh(CREATURE_MESH, m_mesh);
            vfx.SetFloat(SPAWN_COUNT, m_spawn);
        }
    }

    [Serializable]
    public class StatusEffectShieldVFXElement : StatusEffectVFXElement
    {
        [SerializeField] protected SelfManagedVfxNullable m_endEffectPrefab;
        [SerializeField] protected SelfManagedVfxNullable m_onHitEffectPrefab;
        [SerializeField] protected Transform m_endContainer;
        [SerializeField] protected BaseDamageable m_damageable;
        
        public override void Init()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect = GetVfx(m_effectPrefab.Value, m_container);
        }

        public override void Release()
        {
            if (m_effectPrefab.IsNull) return;
            if (VfxPool.Contains(m_effectPrefab))
            {
                m_effect.Release();
            }
        }

        /// <summary>
        /// OnDamage is subscribed only when an on-hit prefab is set, matching the unsubscribe
        /// guards in Stop and ForceStop.
        /// </summary>
        public override void Play()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect.Play();
            if (m_onHitEffectPrefab.IsNull) return;
            m_damageable.DamageEvent += OnDamage;
        }

        public override void Stop()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect.Stop();
            if (!m_endEffectPrefab.IsNull)
            {
                // A normal stop spawns the end effect from the pool under m_endContainer.
                // ForceStop skips this, so disabling or destroying the component shows no end
                // effect.
                GetVfx(m_endEffectPrefab.Value, m_endContainer).Play();
            }
            if (m_onHitEffectPrefab.IsNull) return;
            m_damageable.DamageEvent -= OnDamage;
        }
        
        public override void ForceStop()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect.Stop();
            if (m_onHitEffectPrefab.IsNull) return;
            m_damageable.DamageEvent -= OnDamage;
        }

        /// <summary>
        /// Overrides the base Refresh, which would call Play and subscribe OnDamage a second time;
        /// this version only replays the effect.
        /// </summary>
        public override void Refresh()
        {
            if (m_effectPrefab.IsNull) return;
            m_effect.Play();
        }

        /// <summary>
        /// Each damage event pops and plays a fresh on-hit instance under m_container. It is not
        /// stored in any field.
        /// </summary>
        private void OnDamage(float damage, IDamageSource source)
        {
            GetVfx(m_onHitEffectPrefab.Value, m_container).Play();
        }
    }
    
    [Serializable]
    public class StatusEffectShaderVFXElement : BaseStatusEffectVFXElement
    {
        /// <summary>
        /// Shared by all shader elements: Play swaps it out for the element's keyword, and Stop
        /// swaps it back in.
        /// </summary>
        public static readonly string KEYWORD_DEFAULT = "_EFFECTTYPE_OFF";
        [SerializeField] private string m_keyword;
        public string Keyword => m_keyword;
        public CustomizationLogic CustomizationLogic { get; set; }

        /// <summary>
        /// Nothing is pooled here; the only dependency, CustomizationLogic, is assigned by the
        /// component in Awake.
        /// </summary>
        public override void Init()
        {
        }

        public override void Release()
        {
            
        }

        /// <summary>
        /// Applied to every material that CustomizationLogic passes to the callback.
        /// </summary>
        public override void Play()
        {
            CustomizationLogic.UpdateMaterials(material =>
            {
                material.DisableKeyword(KEYWORD_DEFAULT);
                material.EnableKeyword(m_keyword);
            });
        }

        public override void Stop()
        {
            CustomizationLogic.UpdateMaterials(material =>
            {
                material.DisableKeyword(Keyword);
                material.EnableKeyword(KEYWORD_DEFAULT);
            });
        }
    }
}

/*
 * An expanding ring attack. Play posts a spawn sound and starts a pooled ripple effect; each frame
 * Update grows that effect and a trigger sphere along animation curves over a fixed lifetime,
 * after which the trail releases itself. When the trigger reports the player entering, damage is
 * dealt and a pooled hit effect plays on the player. Init subscribes the trigger callbacks and has
 * to run before each Play, since Release removes them, returns the ripple effect and raises
 * ReleaseEvent.
 */
using System;
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeRadialTrailLogic : MonoBehaviour, IDamageSource, IOwner, IReleasable<HyperCubeRadialTrailLogic>
    {
        [SerializeField] private SimpleDamageDealer m_damageDealer;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        [SerializeField] private TriggerCallback m_callback;
        [SerializeField] private Transform m_sphere;
        [SerializeField] private UserManagedVfx m_rippleAttackVFX;
        [SerializeField] private AnimationCurve m_rippleScaleCurveX;
        [SerializeField] private AnimationCurve m_rippleScaleCurveY = AnimationCurve.Constant(0, 1, 1);
        [SerializeField] private float m_rippleVFXLifeTime;
        [SerializeField] private AK.Wwise.Event m_spawnSfx;
        [SerializeField] private SelfManagedVfxNullable m_hitPlayerVFX;

        public MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> Owner => default;
        public LayerMask LayerMask => m_layerMask;
        public TargetBitMask TargetMask => m_targetBitMask;

        public event Action<HyperCubeRadialTrailLogic> ReleaseEvent;

        private float m_rippleProgress;
        private Collider m_targetCollider;
        private Vector3 m_unitSphereLocalScale;
        private BaseVfx m_rippleAttackFx;
        private VisualEffect m_rippleAttackEffect;

        private static readonly int VFX_SIZE_HASH = Shader.PropertyToID("Size");

        /// <summary>
        /// Minimum seconds between hits, counted down in Update.
        /// </summary>
        private const float MIN_DAMAGE_INTERVAL = .5f;

        /// <summary>
        /// Cleared by a hit and set again only on exit or Play, so a player staying inside is hit
        /// once; damage again needs a re-entry at least MIN_DAMAGE_INTERVAL after the last hit.
        /// </summary>
        private bool m_canDamage = true;
        private float m_damageCooldown = 0.0f;

        private void Awake()
        {
            // Scale divided by its x component keeps the authored proportions while the curve sets
            // x directly; e.g. (2,1,2) becomes (1,0.5,1), and a curve value of 3 gives (3,1.5,3).
            m_unitSphereLocalScale = m_sphere.localScale / m_sphere.localScale.x;
            m_damageDealer.DamageHandler = new DamageHandler();
        }

        public void Init()
        {
            m_callback.OnEnter += OnEnter;
            m_callback.OnExit += OnExit;
        }

        public void Play()
        {
            m_spawnSfx.Post(gameObject);
            m_rippleProgress = 0.0f;
            m_canDamage = true;

            // Only the first VisualEffect of the pooled effect is resized.
            m_rippleAttackFx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_rippleAttackVFX).Pop().Play(transform);
            m_rippleAttackEffect = m_rippleAttackFx.VisualEffects[0];
            
            UpdateSizeWithProgress(0.0f);
            
            // The same lifetime is the span Update maps onto the curves, so the ring reaches the
            // curves' end as it is released.
            StartCoroutine(DelayedRelease(m_rippleVFXLifeTime));
        }

        private void OnEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                m_targetCollider = other;

                if (m_canDamage && m_damageCooldown <= 0.0d)
                {
                    DealDamage();
                }
            }
        }

        private void OnExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                m_targetCollider = null;
                m_canDamage = true;
            }
        }

        private void Update()
        {
            // E.g. 0.6 s into a 1.2 s lifetime evaluates the curves at 0.5; size is applied before
            // time advances.
            float remap = Mathf.Clamp01(m_rippleProgress / m_rippleVFXLifeTime);
            UpdateSizeWithProgress(remap);
            
            float deltaTime = Time.deltaTime;
            m_rippleProgress += deltaTime;
            // The cooldown keeps falling below zero; only its sign is checked.
            m_damageCooldown -= deltaTime;
        }

        private void UpdateSizeWithProgress(float progress)
        {
            float sizeX = m_rippleScaleCurveX.Evaluate(progress);
            // Null before Play and after Release; the trigger sphere is still scaled then.
            if(m_rippleAttackEffect != null)
            {
                float sizeY = m_rippleScaleCurveY.Evaluate(progress);
                m_rippleAttackEffect.SetFloat(VFX_SIZE_HASH, sizeX);
                m_rippleAttackEffect.transform.localScale = new Vector3(1.0f, sizeY, 1.0f);
            }

            m_sphere.localScale = sizeX * m_unitSphereLocalScale;
        }

        private void DealDamage()
        {
            if (m_damageDealer.DealTo(m_targetCollider, this, transform.position) == BaseDamageDealer.Result.SUCCESS)
            {
                var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_hitPlayerVFX.Value).Pop();
                vfx.Play(m_targetCollider.bounds.center);
                
                m_canDamage = false;
                m_damageCooldown = MIN_DAMAGE_INTERVAL;
            }
        }

        private IEnumerator DelayedRelease(float delay)
        {
            yield return new WaitForSeconds(delay);
            Release();
        }

        /// <summary>
        /// Stops and returns the ripple effect, detaches the trigger handlers, then notifies
        /// listeners that the trail is free.
        /// </summary>
        private void Release()
        {
            m_rippleAttackFx.Stop();
            m_rippleAttackFx.Release();
            m_rippleAttackFx = null;
            m_rippleAttackEffect = null;
            
            m_callback.OnEnter -= OnEnter;
            m_callback.OnExit -= OnExit;
            
            ReleaseEvent?.Invoke(this);
        }
    }
}

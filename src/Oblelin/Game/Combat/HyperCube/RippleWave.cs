/*
 * A single damaging ring of the ripple attack. At Start it subscribes to each TriggerCallback
 * below it and hides the collider root. Spawn waits the given delay, plays the ring effect and
 * both side sounds, enables the colliders for m_rippleAttackLifeTime, then hides them again.
 * Player contact is forwarded to the owning RippleExecutor and limited by the config's
 * DamageCooldown, which is tracked in m_lastDamageTime. Init must be called before any contact,
 * since OnEnter reads m_config.
 */
using System.Collections;
using AK.Wwise;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat.HyperCube
{
    public class RippleWave : MonoBehaviour
    {
        [SerializeField] private GameObject m_colliderRoot;
        [SerializeField] private RippleExecutor owner;

        [SerializeField] private SelfManagedVfx m_rippleAttackVFX;
        [SerializeField] private float m_rippleAttackFXSize;
        [SerializeField] private float m_rippleAttackLifeTime;
        [SerializeField] private float m_rippleVFXDensity = 50.0f;

        private TriggerCallback[] m_colliders;
        private HyperCubeConfig m_config;
        /// <summary>
        /// Time of the last successful hit or of the last ring's end; compared with Time.time to
        /// enforce the cooldown.
        /// </summary>
        private float m_lastDamageTime;

        private static readonly int VFX_NUM_HASH = Shader.PropertyToID("Num");
        private static readonly int VFX_RADIUS_HASH = Shader.PropertyToID("Radius");

        [SerializeField] private GameObject m_sfxAttackPointL;
        [SerializeField] private GameObject m_sfxAttackPointR;

        private void Start()
        {
            // Collected before the root is deactivated below, because GetComponentsInChildren
            // without includeInactive skips inactive objects.
            m_colliders = GetComponentsInChildren<TriggerCallback>();

            foreach (var collider in m_colliders)
            {
                collider.OnEnter += OnEnter;
                collider.OnExit += OnExit;
            }

            m_colliderRoot.SetActive(false);
        }

        public void Init(HyperCubeConfig config)
        {
            m_config = config;
            // Starting at minus the cooldown lets the very first contact hit. For example, with a
            // cooldown of 2 at time 0, 0 - (-2) = 2 ≥ 2.
            m_lastDamageTime = -m_config.DamageCooldown;
        }

        public void OnEnter(Collider collider)
        {
            var col = collider;
            if (col.CompareTag("Player") && Time.time - m_lastDamageTime >= m_config.DamageCooldown)
            {
                // The cooldown starts only when damage succeeds, so after a failed hit the next
                // entry can try again at once.
                if (owner.DealDamage(col))
                {
                    m_lastDamageTime = Time.time;
                }
            }
        }

        public void OnExit(Collider collider)
        {
            // do nothing
        }

        /// <summary>
        /// Removes the same handlers that Start added to the collected callbacks.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var collider in m_colliders)
            {
                collider.OnEnter -= OnEnter;
                collider.OnExit -= OnExit;
            }
        }

        /// <summary>
        /// The coroutine runs on this component, so deactivating its GameObject drops a pending
        /// ring.
        /// </summary>
        public void Spawn(float delay, AK.Wwise.Event sfxL, AK.Wwise.Event sfxR)
        {
            StartCoroutine(DoSpawn(delay, sfxL, sfxR));
        }

        private IEnumerator DoSpawn(float delay, AK.Wwise.Event sfxL, AK.Wwise.Event sfxR)
        {
            yield return new WaitForSeconds(delay);

            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_rippleAttackVFX).Pop();

            var vfxEffect = vfx.VisualEffects[0];
            vfxEffect.SetFloat(VFX_RADIUS_HASH, m_rippleAttackFXSize);
            vfxEffect.SetFloat(VFX_NUM_HASH, m_rippleVFXDensity);
            vfx.Play(transform.position);

            // The colliders are live only between this line and the end of the lifetime wait.
            m_colliderRoot.SetActive(true);
            sfxL.Post(m_sfxAttackPointL);
            sfxR.Post(m_sfxAttackPointR);

            yield return new WaitForSeconds(m_rippleAttackLifeTime);

            m_colliderRoot.SetActive(false);
            // Restarts the cooldown when the ring ends, so a later Spawn of this wave cannot hit
            // until DamageCooldown has passed since this moment.
            m_lastDamageTime = Time.time;
        }
    }
}

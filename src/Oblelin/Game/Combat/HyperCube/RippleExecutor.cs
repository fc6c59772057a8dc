/*
 * Runs the boss's ripple attack. Init hands the HyperCubeConfig to every RippleWave in m_ripples.
 * The DoRipples coroutine then fires the waves in array order: for each one it plays a pooled
 * warning ring sized from the config, then tells the wave to spawn once the warning time has
 * passed. Waves report player contact back through DealDamage, which deals the damage with this
 * component as the source and plays a hit effect only on success. Init must run before DoRipples,
 * because both read m_config.
 */
using System.Collections;
using AK.Wwise;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat.HyperCube
{
    public class RippleExecutor : MonoBehaviour, IDamageSource, IOwner
    {
        [SerializeField] private RippleWave[] m_ripples;

        private HyperCubeConfig m_config;

        [SerializeField] private SimpleDamageDealer m_simpleDamageDealer;
        /// <summary>
        /// Always the default MapNullable, so ripple damage carries no owning character.
        /// </summary>
        public MapNullable<BaseCharacterLogic> Owner => default;
        [SerializeField] private LayerMask m_layerMask;
        public LayerMask LayerMask => m_layerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        public TargetBitMask TargetMask => m_targetBitMask;

        /// <summary>
        /// Property IDs are resolved once per class rather than on every SetFloat call.
        /// </summary>
        private static readonly int VFX_MINSIZE_HASH = Shader.PropertyToID("MinSize");
        private static readonly int VFX_MAXSIZE_HASH = Shader.PropertyToID("MaxSize");
        private static readonly int VFX_LIFETIME_HASH = Shader.PropertyToID("Lifetime");

        [SerializeField] private SelfManagedVfxNullable m_rippleHitVFX;
        [SerializeField] private SelfManagedVfx m_rippleWarningVFX;

        private void Awake()
        {
            m_simpleDamageDealer.DamageHandler = new DamageHandler();
        }

        public void Init(HyperCubeConfig config)
        {
            m_config = config;

            foreach (var ripple in m_ripples)
            {
                ripple.Init(config);
            }
        }

        public IEnumerator DoRipples(HyperCubeSfxConfig.RippleSfxWholeRound roundSfxs)
        {
            // The pool is looked up once per round and shared by all warning rings in it.
            var warningVfxPool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_rippleWarningVFX);

            for (int i = 0; i < m_ripples.Length; i++)
            {
                var vfx = warningVfxPool.Pop();

                // Only the first VisualEffect of the warning prefab receives the size and lifetime
                // parameters.
                var vfxEffect = vfx.VisualEffects[0];
                // Ripple i reads entry i of the min range array, the max range array and
                // roundSfxs, so each of these needs at least m_ripples.Length entries.
                vfxEffect.SetFloat(VFX_MINSIZE_HASH, m_config.MinRippleWarningRange[i]);
                vfxEffect.SetFloat(VFX_MAXSIZE_HASH, m_config.MaxRippleWarningRange[i]);
                vfxEffect.SetFloat(VFX_LIFETIME_HASH, m_config.SkillConfig.RippleRingWarningTime);
                vfx.Play(transform.position + Vector3.up * m_config.SmashGroundWarningYPos);

                // The wave's delay equals the warning lifetime, so its damaging ring appears just
                // as the warning ends.
                m_ripples[i].Spawn(m_config.SkillConfig.RippleRingWarningTime, roundSfxs[i].SfxL, roundSfxs[i].SfxR);

                // Example: a warning of 1.0 s and a gap of 0.5 s start warning i at 1.5·i s, and
                // ring i hits at 1.5·i + 1.0 s.
                yield return new WaitForSeconds(m_config.SkillConfig.RippleRingWarningTime
                                                + m_config.SkillConfig.RippleRingGapTime);
            }
        }

        /// <summary>
        /// Returns whether damage landed; RippleWave uses the result to decide whether to start its
        /// cooldown.
        /// </summary>
        public bool DealDamage(Collider other)
        {
            if (m_simpleDamageDealer.DealTo(other, this, other.transform.position) != BaseDamageDealer.Result.SUCCESS)
            {
                return false;
            }

            BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_rippleHitVFX.Value).Pop().Play(other.bounds.center);
            return true;
        }
    }
}

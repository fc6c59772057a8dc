/*
 * Drop pod that brings the player back into play. Redeploy places the pod high above the player,
 * picks a facing with free space, plays its timeline and, once the timeline stops, rewinds it and
 * raises ReleaseEvent. Fall, Explode and PlayerExitDropPod drive the trail and explosion effects,
 * the area damage and push, and the player's exit. Explode and the mask properties rely on the
 * player that Redeploy sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.VFX;
using PlayerCharacterLogic = Game.General.Scripts.Player.PlayerCharacterLogic;

namespace Oblelin.Game.Combat.Missions
{
    public class RedeployPodLogic : MonoBehaviour, IDamageSource, IOwner, IReleasable<RedeployPodLogic>
    {
        /// <summary>
        /// Radius of the overlap sphere that gathers explosion targets.
        /// </summary>
        [SerializeField] private float m_damageRadius = 5;
        /// <summary>
        /// Number of horizontal rays tested when choosing the pod's facing, spread evenly over 360
        /// degrees.
        /// </summary>
        [SerializeField] private int m_obstacleRayCount = 8;
        /// <summary>
        /// Length of each facing ray; an obstacle on m_obstacleMask within this distance blocks
        /// that direction.
        /// </summary>
        [SerializeField] private float m_jumpDistance = 2;
        
        [SerializeField] private SimpleDamageDealer m_damageDealer;
        [SerializeField] private VisualEffect m_explodeVFX;
        [SerializeField] private VisualEffect m_trailVFX;
        [SerializeField] private PlayableDirector m_director;
        [SerializeField] private AK.Wwise.Event m_fallEvent;
        [SerializeField] private AK.Wwise.Event m_explosionEvent;
        [SerializeField] private AK.Wwise.Event m_doorEvent;
        [SerializeField] private DistanceDamageAffect m_damageAffect;
        [SerializeField] private LayerMask m_obstacleMask;

        [SerializeField] private BaseDamageSourceConfig m_pushAttractorConfig;
        [SerializeField] private BaseDamageDealerConfig m_pushDamageDealerConfig;

        /// <summary>
        /// Half-turn added to the pod rotation when orienting the player at exit.
        /// </summary>
        private static readonly Quaternion POD_DEFAULT_ROTATION = Quaternion.Euler(0, 180, 0);

        /// <summary>
        /// Static, so all pods share one buffer of 64 results; Explode clears it before each query.
        /// </summary>
        private static NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(64);
        private const float REDEPLOY_HEIGHT = 30;
        private const float OBSTACLE_HEIGHT_DETECTION = 0.5f;
        
        /// <summary>
        /// These masks read through m_player and are valid only after Redeploy has set it.
        /// </summary>
        public LayerMask LayerMask => m_player.Config.SettingsConfig.TargetLayerMask;
        public TargetBitMask TargetMask => m_player.Config.SettingsConfig.TargetBitMask;
        public MapNullable<BaseCharacterLogic> Owner => m_owner;

        public event Action<RedeployPodLogic> ReleaseEvent;
        
        private MapNullable<BaseCharacterLogic> m_owner;
        private PlayerCharacterLogic m_player;

        public void Redeploy(PlayerCharacterLogic player)
        {
            m_player = player;
            m_owner = new MapNullable<BaseCharacterLogic>(m_player);
            // Explosion hits go through a new handler carrying the distance damage affect,
            // separate from the player's handler that the push uses.
            m_damageDealer.DamageHandler = new DamageHandler().ApplyDealingAffects(new List<BaseDamageAffect> { m_damageAffect });
            // The pod starts 30 units straight above the player.
            transform.position = m_player.transform.position + new Vector3(0, REDEPLOY_HEIGHT, 0);
            transform.rotation = GetPodRotation();
            // Hidden until Explode turns it back on, so a reused pod does not show the previous
            // explosion.
            m_explodeVFX.gameObject.SetActive(false);
            gameObject.SetActive(true);
            m_director.Play();
            StartCoroutine(WaitForAnimation());
        }

        private Quaternion GetPodRotation()
        {
            // Example with 8 rays: the step is 45 degrees and rays are cast from the player's
            // position at yaw 180, 225, 270 and so on.
            var angle = 360f / m_obstacleRayCount;
            var startAngle = 180f;
            var position = m_player.transform.position;
            
            for (int i = 0; i < m_obstacleRayCount; i++)
            {
                var dir = Quaternion.Euler(0, startAngle + (angle * i), 0) * Vector3.forward;
                if (!Physics.Raycast(new Ray(position, dir), m_jumpDistance, m_obstacleMask, QueryTriggerInteraction.Ignore))
                {
                    // The returned yaw leaves out the 180 start offset. If the first ray at yaw
                    // 180 is clear, the pod gets yaw 0, and the half-turn in PlayerExitDropPod
                    // then points the player along that clear ray at yaw 180.
                    return Quaternion.Euler(0, angle * i, 0);
                }
            }
            
            Debug.LogWarning("Couldn't find a valid spawn position");
            // Also reached with a ray count of zero, because the loop never runs.
            return Quaternion.identity;
        }
        
        public void PlayerExitDropPod()
        {
            m_player.transform.rotation = transform.rotation * POD_DEFAULT_ROTATION;
            m_player.ExitDropPod();
        }

        public void Fall()
        {
            m_trailVFX.gameObject.SetActive(true);
            // The fall sound is posted only when the event is valid.
            if (m_fallEvent.IsValid())
            {
                m_fallEvent.Post(gameObject);
            }
        }
        
        public void Explode()
        {
            m_trailVFX.Stop();
            m_explodeVFX.gameObject.SetActive(true);
            m_explodeVFX.Play();
            m_explosionEvent.Post(gameObject);

            NON_ALLOC_RAYCAST.Clear();
            // Collects colliders around the pod on the player's target layers.
            NON_ALLOC_RAYCAST.SphereOverlap(transform.position, m_damageRadius, LayerMask);

            var damagedTargets = new HashSet<BaseDamageable>();
            var results = NON_ALLOC_RAYCAST.Results;
            for (var i = 0; i < NON_ALLOC_RAYCAST.Count; i++)
            {
                var collider = results[i].Collider;
                if (Map<Collider, BaseDamageable>.TryGetValue(collider, out var damageable))
                {
                    // A target with several colliders is damaged only once, through the first of
                    // its colliders found.
                    if(damagedTargets.Contains(damageable))
                    {
                        continue;
                    }
                    damagedTargets.Add(damageable);
                    // The pod is passed as the damage source, so the masks and owner come from the
                    // player.
                    m_damageDealer.TryDealTo(collider, this, transform.position);
                }
            }
            
            //Push
            var pushDS = m_pushAttractorConfig.CreateExecutor();
            pushDS.Owner                = Owner;
            pushDS.LayerMask            = LayerMask;
            pushDS.TargetMask           = TargetMask;
            pushDS.DealerConfig         = m_pushDamageDealerConfig;
            pushDS.Transform               = transform;
            // The push gets its damage handler from the player on demand, not from the pod's own
            // handler.
            pushDS.GetDamageHandler     = GetDamageHandler;
            pushDS.Init();
            pushDS.IsAllowed = true;
            pushDS.Init();
            pushDS.Execute();

        }

        private DamageHandler GetDamageHandler()
        {
            return m_player.GetDamageHandler();
        }

        private IEnumerator WaitForAnimation()
        {
            while (m_director.state == PlayState.Playing)
            {
                yield return null;
            }
            // Rewinding to time 0 and evaluating after Stop leaves the pod posed at the timeline's
            // first frame for its next use.
            m_director.time = 0 ;
            m_director.Stop();
            m_director.Evaluate();
            // Tells listeners that the pod has finished its sequence.
            ReleaseEvent?.Invoke(this);
        }
    }
}

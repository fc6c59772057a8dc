/*
 * Runs the pyramid anomaly's shield attack: it fires the weapon's secondary input, waits for the
 * shoot animation flag, then picks up to m_maxShields other anomalies near the target and beams a
 * shield ray onto each. OnUpdate steps through these stages using m_attacked and m_releasedShield,
 * which OnStart resets. GetTargets borrows the character's damageable search with anomaly masks
 * and uses Raycast for line of sight. Rays stay active while the weapon logic keeps reporting the
 * attack in progress, and they are switched off when the task succeeds or ends.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Rays;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory( "Pyramid Anomaly" )]
    public class PyramidShieldRelease : WeaponAttack<PyramidAnomalyWeapon, PyramidAnomalyLogic>
    {
        /// <summary>
        /// Upper bound on how many anomalies get a ray; m_rays is indexed by target, one ray per
        /// chosen anomaly.
        /// </summary>
        [SerializeField] private int m_maxShields = 3;
        [SerializeField] private float m_rayDuration = 0.25f;
        [SerializeField] private float m_shieldLifeTime = 5;
        [SerializeField] private float m_shieldLifePercent = 0.25f;

        /// <summary>
        /// Radius passed to the damageable search, centered on the current target.
        /// </summary>
        [SerializeField] private float m_playerRange = 20;
        [SerializeField] private LayerMask m_anomalyLayerMask = default;
        [BitMask, SerializeField] private TargetBitMask m_anomalyTargetMask = default;

        /// <summary>
        /// Offset from this object's position where line-of-sight rays start.
        /// </summary>
        [SerializeField] private Vector3 m_raycastPoint = default;
        [SerializeField] private LayerMask m_mask = default;

        private List<AnomalyCharacterLogic> m_targetAnomalies = new List<AnomalyCharacterLogic>();

        private bool m_attacked = false;
        private bool m_releasedShield = false;

        private PyramidAnomalyRay[] m_rays = default;

        private static readonly RayDistanceComparer COMPARER = new RayDistanceComparer();
        /// <summary>
        /// Reused hit buffer; a cast that hits more than 32 colliders keeps only 32 of them.
        /// </summary>
        private RaycastHit[] m_hits = new RaycastHit[32];
        /// <summary>
        /// Layer of this object; in Raycast, hits on this layer do not block line of sight.
        /// </summary>
        private int m_enemyLayer = default;

        /// <summary>
        /// Orders unshielded anomalies first, then shielded ones by rising ShieldHealth; two
        /// unshielded anomalies compare equal.
        /// </summary>
        public class ShieldComparer : IComparer<AnomalyCharacterLogic>
        {
            public int Compare( AnomalyCharacterLogic x, AnomalyCharacterLogic y )
            {
                if( !x.HasShield && y.HasShield )
                {
                    return -1;
                }
                if( x.HasShield && !y.HasShield )
                {
                    return 1;
                }
                if( !x.HasShield && !y.HasShield )
                {
                    return 0;
                }
                if( x.ShieldHealth < y.ShieldHealth )
                {
                    return -1;
                }
                if( x.ShieldHealth > y.ShieldHealth )
                {
                    return 1;
                }
                return 0;
            }
        }

        public override void OnAwake()
        {
            base.OnAwake();
            m_rays = Character.Rays;
            m_enemyLayer = gameObject.layer;
        }

        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            m_releasedShield = false;
        }

        private bool Raycast( Collider target )
        {
            Vector3 start = transform.position + m_raycastPoint;
            // Both the direction and the cast length come from this vector, so the ray stops at
            // the target's bounds center.
            Vector3 targetPos = target.bounds.center - start;
            int numHits = Physics.RaycastNonAlloc( start, targetPos, m_hits, targetPos.magnitude, m_mask.value, QueryTriggerInteraction.Collide );
            // Only the filled part of the buffer is sorted; stale entries beyond numHits are left
            // alone.
            System.Array.Sort( m_hits, 0, numHits, COMPARER );

            // Returns true at the first hit on the target itself, and false at the first hit on
            // any layer other than this object's. Colliders on this object's layer are passed
            // over. If the target is never hit, the result is false.
            for( int i = 0; i < numHits; i++ )
            {
                if( m_hits[i].collider == target )
                {
                    return true;
                }
                else if( m_hits[i].transform.gameObject.layer != m_enemyLayer )
                {
                    return false;
                }
            }
            return false;
        }

        private bool GetTargets()
        {
            var search = Character.DamageableSearch;
            var targetMask = search.TargetMask;
            var layerMask = search.LayerMask;

            // The search belongs to the character, so its masks are swapped for the anomaly masks
            // here and restored below before returning.
            search.TargetMask = m_anomalyTargetMask;
            search.LayerMask = m_anomalyLayerMask;

            var results = search.GetTargets( Target.position, 360, m_playerRange );

            List<AnomalyCharacterLogic> anomalies = new List<AnomalyCharacterLogic>();
            m_targetAnomalies.Clear();

            foreach( var item in results )
            {
                // Keeps characters found through damageables, excluding this pyramid and any other
                // pyramid anomaly, and only those in line of sight.
                if( Map<BaseDamageable, BaseCharacterLogic>.TryGetValue( item, out var character ) && character != Character )
                {
                    if( character is AnomalyCharacterLogic anomaly &&
                        anomaly.Config.Archetype != AIArchetype.PyramidAnomaly &&
                        Raycast( item.Collider ) )
                    {
                        anomalies.Add( anomaly );
                    }
                }
            }

            search.TargetMask = targetMask;
            search.LayerMask = layerMask;

            if( anomalies.Count == 0 )
            {
                return false;
            }

            // Sort by whether hes got a shield, then by his shield's health.
            anomalies.Sort( new ShieldComparer() );

            // Example with m_maxShields 3 and sorted anomalies A (no shield), B (shield 10), D
            // (20), C (50): targets is [A], so A is added and the loop adds B and D, the weakest
            // shields. With three or more unshielded anomalies, the else branch keeps the three
            // closest to the target.
            var targets = anomalies.Where( x => !x.HasShield ).ToList();
            if( targets.Count < m_maxShields )
            {
                m_targetAnomalies.AddRange( targets );
                for( int i = targets.Count; i < m_maxShields && i < anomalies.Count; i++ )
                {
                    m_targetAnomalies.Add( anomalies[i] );
                }
            }
            else
            {
                targets.Sort( ( x, y ) => Vector3.SqrMagnitude( Target.position - x.transform.position ).CompareTo( Vector3.SqrMagnitude( Target.position - y.transform.position ) ) );
                targets.RemoveRange( m_maxShields, targets.Count - m_maxShields );
                m_targetAnomalies.AddRange( targets );
            }
            return true;
        }

        public override TaskStatus OnUpdate()
        {
            if( Target == null )
            {
                return TaskStatus.Success;
            }

            // First tick only: press the secondary fire and play the shield effect, then wait a
            // frame.
            if( !m_attacked )
            {
                Weapon.Update( new WeaponInputData() { IsSecondary = true } );
                Character.PlayShieldVFX();
                m_attacked = true;
                return TaskStatus.Running;
            }

            // Targets are picked once, on the first tick the shoot flag is set; m_releasedShield
            // is raised before the search, so an empty result is not searched again.
            if( !m_releasedShield && Weapon.Animator.GetBool( AnimationParams.IS_SHOOT_HASH ) )
            {
                m_releasedShield = true;
                if( !GetTargets() )
                {
                    return TaskStatus.Running;
                }

                m_releasedShield = true;
                Character.LaunchRay();
                // Ray i serves anomaly i; each is activated and then given its target, its
                // duration and the shield lifetime and percent.
                for( int i = 0; i < m_targetAnomalies.Count; i++ )
                {
                    m_rays[i].gameObject.SetActive( true );
                    m_rays[i].Setup( m_targetAnomalies[i], m_rayDuration, m_shieldLifeTime, m_shieldLifePercent );
                }
            }

            // The task keeps running while the weapon logic reports the attack as ongoing; after
            // that, every ray is turned off and the task succeeds.
            if( WeaponLogic.InputUpdate( WeaponInputData.EMPTY ) )
            {
                return TaskStatus.Running;
            }

            foreach( var ray in m_rays )
            {
                ray.gameObject.SetActive( false );
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Rays are turned off here too, so an interrupted task leaves none active.
            foreach( var item in m_rays )
            {
                item.gameObject.SetActive( false );
            }
        }

    }
}

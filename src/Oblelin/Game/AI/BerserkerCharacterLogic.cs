/*
 * Berserker creature that queues stomp, roar, headbutt and rock attacks on a BerserkerWeapon, and
 * enters a rage state once when its health falls to a fraction of its HP. Setup caches the weapon.
 * The Start methods queue attacks by animator hash, and the On methods pass the matching damage or
 * headbutt calls to the weapon. A rock throw runs as a coroutine: it picks scattered landing
 * points around RockTarget, then throws one rock per point, spaced by the weapon's RockDelay.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Character;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class BerserkerCharacterLogic : CreatureCharacterLogic
    {
        /// <summary>
        /// Health fraction at or below which rage starts; with 0.5 and 200 HP, rage begins once
        /// health is 100 or less.
        /// </summary>
        [SerializeField] private float m_rageModeHealthThreshold = 0.5f;
        [SerializeField] private HealthDamageMultiplierAffect m_rageDamageReductionAffect;
        [SerializeField] private CombatStatsComponent m_rageStats;
        /// <summary>
        /// Landing points for the current rock volley; RockCoroutine clears and refills this list
        /// each time it runs.
        /// </summary>
        private List<Vector3> m_targetPoints = new List<Vector3>(); 
        
        public BerserkerWeapon Weapon { get; protected set; }
        public bool RageMode { get; protected set; }

        public Transform RockTarget { get; set; }

        protected override void Setup()
        {
            base.Setup();
            
            // The as-cast leaves Weapon null when the active weapon is not a BerserkerWeapon, and
            // every attack method below dereferences it.
            Weapon = m_weaponLogic.ActiveWeapon as BerserkerWeapon;
        }

        protected override void OnDamage(float damage, global::Game.Combat.Scripts.Weapons_New.IDamageSource source)
        {
            base.OnDamage(damage, source);

            // Rage is entered only once; without this return, each later hit would add m_rageStats
            // again.
            if (RageMode)
            {
                return;
            }
            
            var startStats =  new CombatStatsDataProvider(CombatStats);
            // Compares current health with HP from the current combat stats: 90 of 200 gives 0.45,
            // which is not above 0.5, so rage begins.
            if ((Damageable.Health / startStats.GetHP()) > m_rageModeHealthThreshold)
            {
                return;
            }
            RageMode = true;
            
            // The rage stats join the initial stats, and the combined set is rebuilt before the
            // status effect handler recalculates.
            InitialCombatStats.Add(m_rageStats);
            CombatStats = new CombatStatsComponent(InitialCombatStats);
                    
            StatusEffectHandler.RecalculateCombatStats();
            Damageable.AttachDealingAffect(m_rageDamageReductionAffect.GetCopy());
        }

        public void StartStomp()
        {
            Weapon.EnqueueAttack(AnimationParams.PRIMARY_ATTACK_HASH);
        }
        
        public void StartRoar()
        {
            Weapon.EnqueueAttack(AnimationParams.SKILL_ATTACK_HASH);
        }

        public void StartHeadbutt()
        {
            Weapon.EnqueueAttack(AnimationParams.SECONDARY_ATTACK_HASH);
        }

        public void ThrowRock()
        {
            Weapon.EnqueueAttack(BerserkerWeapon.ROCK_ATTACK_HASH);
        }
        
        public void OnStomp(int stompCount)
        {
            Weapon.DoStompDamage(stompCount);
        }

        public void OnRoar()
        {
            Weapon.DoRoarDamage();
        }

        public void OnStartHeadbutt()
        {
            Weapon.StartHeadbutt();
        }

        public void OnStopHeadbutt()
        {
            Weapon.StopHeadbutt();
        }

        public void OnThrowRock()
        {
            StartCoroutine(RockCoroutine());
        }
        
        /// <summary>
        /// Picks a point around this character at a random yaw within plus or minus halfAngle of
        /// dir and at a random distance between the two bounds. Returns false if that point's
        /// circle in the XZ plane collides with any point already chosen.
        /// </summary>
        private bool GenerateRandomPosition(Vector3 dir, float minDistance, float maxDistance, float rockRadius, float halfAngle, out Vector3 pos)
        {
            pos = transform.position + Quaternion.Euler(0, Random.Range(-halfAngle, halfAngle), 0) * dir * Random.Range(
                minDistance,
                maxDistance);

            for (var i = 0; i < m_targetPoints.Count; ++i)
            {
                if (CircleUtils.Collide(pos.ToVector2XZ(), rockRadius, m_targetPoints[i].ToVector2XZ(), rockRadius, out _,
                        out _))
                {
                    return false;
                }
            }

            return true;
        }

        private IEnumerator RockCoroutine()
        {
            var rockConfig = Weapon.RockConfig;
            // Target velocity is sampled once here and reused for every rock; it is zero when
            // RockTarget has no SteeringLogic.
            Vector3 targetVelocity = Vector3.zero;

            if(RockTarget.TryGetComponent<SteeringLogic>(out var steeringLogic))
            {
                targetVelocity = steeringLogic.Velocity;
            }

            m_targetPoints.Clear();
            var dirToTarget = (RockTarget.position - transform.position).XZ();
            var distanceToTarget = dirToTarget.magnitude;
            dirToTarget /= distanceToTarget;
            // With Angle 60 the yaw spread is plus or minus 30 degrees; with the target 10 away,
            // ConeMinDistance 2 and ConeMaxDistance 3, distances range from 8 to 13.
            var halfAngle = rockConfig.Angle * 0.5f;
            
            // The list is empty at this point, so the first point is accepted without a check.
            GenerateRandomPosition(dirToTarget, distanceToTarget - rockConfig.ConeMinDistance,
                distanceToTarget + rockConfig.ConeMaxDistance, rockConfig.RockRadius, halfAngle, out var pos);

            m_targetPoints.Add(pos);
            
            for (var i = 1; i < rockConfig.RockCount; ++i)
            {
                // Each further rock gets up to five attempts; if none succeeds, the last candidate
                // is still added, so the throw loop always finds RockCount points.
                var retryCount = 5;
                for (var j = 0; j < retryCount; ++j)
                {
                    if (GenerateRandomPosition(dirToTarget, distanceToTarget - rockConfig.ConeMinDistance,
                            distanceToTarget + rockConfig.ConeMaxDistance, rockConfig.RockRadius, halfAngle,
                            out pos))
                    {
                        break;
                    }
                }

                m_targetPoints.Add(pos);
            }
            
            for (var i = 0; i < rockConfig.RockCount; ++i)
            {
                Weapon.ThrowRock(m_targetPoints[i], targetVelocity);
                // Waits RockDelay after each throw, including the last one.
                yield return new WaitForSeconds(Weapon.RockDelay);
            }
        }
    }
}

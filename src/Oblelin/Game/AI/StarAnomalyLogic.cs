/*
 * Star-shaped anomaly that bounces across the NavMesh along diagonals, fires on global shoot and
 * overdrive signals, and damages what it touches. Setup picks a random diagonal and takes the
 * touch damage config from the first weapon config. Update drives the agent each frame and
 * reflects the direction off nearby NavMesh edges, while the touch trigger reflects it off
 * same-layer objects. Shoot and overdrive act only while alive and near the player. Overdrive is a
 * coroutine that stops the agent, fires the secondary weapon and resumes in a new direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.VFX;
using AK.Wwise;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Event = AK.Wwise.Event;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.General.Scripts.Player.Base;
using Oblelin.Engine;
using General.DataStructures;
using Key = UnityEngine.InputSystem.Key;
using StatusEffects = Game.Combat.Scripts.Weapons_New.StatusEffects;

namespace Oblelin.Game.AI
{
    public class StarAnomalyLogic : AnomalyCharacterLogic, IDamageSource, IOwner
    {
        public enum ProjectileDirection { Straight, Diagonal }
        
        [SerializeField] private float m_speed = 1;
        [SerializeField] private float m_overdrivePhase1Duration = 1;
        [SerializeField] private float m_overdrivePhase2Duration = 1.5f;
        [SerializeField] private float m_activationDistance = 50;
        [SerializeField] private Transform m_shootPivot;
        [SerializeField] private ParticleSystem m_overdriveVFX;
        [SerializeField] private Event m_overdriveEvent;
        [SerializeField] private Event m_shootEvent;
        [SerializeField] private SimpleDamageDealer m_touchDamageDealer;
        [SerializeField] private TriggerCallback m_touchTrigger;

        /// <summary>
        /// Rotates the shoot pivot 45° about Y so that diagonal shots leave between the axes.
        /// </summary>
        private static readonly Vector3 DIAGONAL_ROTATION = new Vector3(0, 45, 0);
        /// <summary>
        /// Components of ±1 give each vector length √2, so the actual speed along them is m_speed ×
        /// √2, about 1.41 for the default of 1.
        /// </summary>
        public static readonly Vector3[] DIRECTIONS =
        {
            new Vector3(1, 0, 1),
            new Vector3(-1, 0, 1),
            new Vector3(-1, 0, -1),
            new Vector3(1, 0, -1),
        };
        /// <summary>
        /// NavMesh raycast hits closer than this reflect the direction in Update.
        /// </summary>
        private const float EDGE_DISTANCE = 0.5f;
        
        private Vector3 m_direction;
        /// <summary>
        /// A new wrapper around this object is built on every access.
        /// </summary>
        private MapNullable<BaseCharacterLogic> m_owner => new(this);

        #region Overrides

        protected override void Setup()
        {
            base.Setup();
            
            // The agent does not rotate the transform.
            m_agent.updateRotation = false;
            // Requires the first weapon config to be a StarAnomalyWeaponConfig for the touch
            // config to be read.
            StarAnomalyWeaponConfig config = Config.EquipmentConfig.WeaponConfigs[0] as StarAnomalyWeaponConfig;
            m_touchDamageDealer.Config = config.TouchDealerConfig;
            
            SetRandomDirection();
            
            // Disabling the component also unsubscribes it in OnDisable and stops Update until
            // EnableAI runs.
            if (!AutoEnableAI)
            {
                enabled = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // These are static events, so each instance unsubscribes in OnDisable so that it isn't
            // called after being disabled.
            AnomalyController.AnomalyShootEvent += OnShoot;
            AnomalyController.AnomalyOverdriveEvent += OnOverdrive;
            
            m_touchTrigger.OnEnter += OnTouchTrigger;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            AnomalyController.AnomalyShootEvent -= OnShoot;
            AnomalyController.AnomalyOverdriveEvent -= OnOverdrive;
            
            m_touchTrigger.OnEnter -= OnTouchTrigger;
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            ECS.EntityManager.DestroyEntity(CharacterEntity);
        }

        #endregion
        
        public MapNullable<BaseCharacterLogic> Owner => m_owner;
        public LayerMask LayerMask =>  Config.SettingsConfig.TargetLayerMask;
        public TargetBitMask TargetMask =>  Config.SettingsConfig.TargetBitMask;
        
        public void OnOverdrive()
        {
            // A dead star, or one farther than m_activationDistance from the player, ignores the
            // signal.
            if (Damageable.IsDead || !IsWithinActivationDistance())
            {
                return;
            }
            StartCoroutine(OverdriveAttack());
        }

        private bool IsWithinActivationDistance()
        {
            // The comparison uses squares, so 50 becomes a limit of 2500. With no player, the
            // result is false.
            if (Singleton<GameData>.Instance.TryGetPlayer(out GameObject player) && Vector3.SqrMagnitude(player.transform.position - transform.position) <= m_activationDistance * m_activationDistance)
            {
                return true;
            }

            return false;
        }

        public void OnShoot(ProjectileDirection projectileDirection)
        {
            if (Damageable.IsDead || !IsWithinActivationDistance())
            {
                return;
            }

            if (m_shootEvent.IsValid())
            {
                m_shootEvent.Post(gameObject);
            }
            
            // The pivot's local rotation sets the firing angle: zero for straight shots, 45° for
            // diagonal ones.
            m_shootPivot.transform.localEulerAngles = projectileDirection == ProjectileDirection.Diagonal ? DIAGONAL_ROTATION : Vector3.zero;
            m_weaponLogic.InputUpdate(new WeaponInputData { IsPrimary = true });
        }

        private IEnumerator OverdriveAttack()
        {
            m_overdriveVFX.gameObject.SetActive(true);
            // A stopped agent also makes Update skip movement and edge checks until the coroutine
            // restarts it.
            m_agent.isStopped = true;
            m_agent.velocity = Vector3.zero;
            m_overdriveVFX.Play();
            if (m_overdriveEvent.IsValid())
            {
                m_overdriveEvent.Post(gameObject);
            }
            
            float timer = 0;
            // Phase 1 waits out m_overdrivePhase1Duration in frame time while the effect plays.
            // Secondary fire then starts phase 2.
            while (timer < m_overdrivePhase1Duration)
            {
                yield return null;
                timer += Time.deltaTime;
            }
            timer = 0;

            m_weaponLogic.InputUpdate(new WeaponInputData { IsSecondary = true });
            while (timer < m_overdrivePhase2Duration)
            {
                yield return null;
                timer += Time.deltaTime;
            }

            var currentDir = m_direction;

            // Re-rolls until the direction differs from the one before overdrive; with four
            // choices, each roll has a 3 in 4 chance of ending the loop.
            do
            {
                SetRandomDirection();
            } while (currentDir == m_direction);

            m_overdriveVFX.gameObject.SetActive(false);
            m_agent.isStopped = false;
        }

        private void SetRandomDirection()
        {
            m_direction = DIRECTIONS[UnityEngine.Random.Range(0, DIRECTIONS.Length)];
            // Sets the velocity immediately, so movement starts before the next Update.
            m_agent.velocity = m_direction * m_speed;
        }

        private void OnTouchTrigger(Collider other)
        {
            if (Damageable.IsDead)
            {
                return;
            }
            
            // Same-layer contacts bounce the star away; any other collider takes touch damage
            // instead.
            if (other.gameObject.layer == gameObject.layer)
            {
                // Moving (1,0,1) and touching something directly to +X gives the normal (-1,0,0)
                // and the reflected direction (-1,0,1).
                Vector3 normal = (transform.position - other.transform.position).XZ().normalized;
                m_direction = Vector3.Reflect(m_direction, normal);
                m_direction = ConstrainDirection(m_direction);
            }
            else
            {
                // The damage handler is refreshed before each touch hit.
                m_touchDamageDealer.DamageHandler = GetDamageHandler();
                m_touchDamageDealer.DealTo(other, this, transform.position);
            }
        }
        
        protected override void Update()
        {
            base.Update();
            if (Damageable.IsDead)
            {
                return;
            }
            
            if (m_agent.isStopped)
            {
                return;
            }
            // Traces along the NavMesh toward a point one direction vector ahead. A hit within
            // EDGE_DISTANCE means a boundary is close, so the star bounces off it.
            if (m_agent.Raycast(transform.position + m_direction, out NavMeshHit hit))
            {
                if (hit.distance < EDGE_DISTANCE)
                {
                    m_direction = Vector3.Reflect(m_direction, hit.normal);
                    m_direction = ConstrainDirection(m_direction);
                }
            }
            
            // Velocity is reapplied every frame to hold the set direction and speed.
            m_agent.velocity = m_direction * m_speed;
            
            m_steeringLogic.Steer(m_agent.velocity.ToVector2XZ());
        }

        //if there is a collision, direction should never be something different than 45 degree angles
        public static Vector3 ConstrainDirection(Vector3 dir)
        {
            // Sign snaps each horizontal component to ±1, so (0.3, y, -0.9) becomes (1, y, -1).
            // Mathf.Sign returns 1 for zero, and y is kept unchanged.
            dir.x = Mathf.Sign(dir.x);
            dir.z = Mathf.Sign(dir.z);
            return dir;
        }

        public override void EnableAI()
        {
            enabled = true;
        }

        public override void DisableAI()
        {
            enabled = false;
        }
        
                
        /// <summary>
        /// Pushes the star away from the source, or backward if there is none, for lifeTime seconds
        /// with the agent stopped. It then restores movement and detaches the knockback status
        /// effect.
        /// </summary>
        IEnumerator KnockbackMove(float lifeTime, Transform sourceTransform)
        {
            Vector3 dir;
            if (sourceTransform == null)
            {
                dir = -transform.forward;
            }
            else
            {
                dir = (transform.position - sourceTransform.position).normalized;
            }
            
            // Snapped to a diagonal, like the bounce directions.
            dir = ConstrainDirection(dir);
            float timePast = 0;
            m_agent.isStopped = true;

            while (timePast < lifeTime)
            {
                // Move displaces the agent directly each frame, apart from its velocity.
                m_agent.Move(m_knockbackSpeed * Time.deltaTime * dir);
                timePast += Time.deltaTime;
                yield return null;
            }

            m_agent.isStopped = false;
            Damageable.Deattach(Damageable.TriggerStatusEffects[StatusEffects.TriggerActionType.KNOCKBACK]);
        }
    }
}

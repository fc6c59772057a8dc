/*
 * Runs an automated turret. Start picks the layer and target masks for the current TurretType,
 * builds one Shooter per projectile spawn with those masks, and subscribes to bus events for type,
 * state and mission end. Each frame, unless Disabled or Malfunction, it either turns toward a
 * living target or searches for the nearest one, then sets the shared shooter action and ticks all
 * shooters with it. Shooter finalize callbacks play shot effects and sound, minigun barrels spin
 * up and down with the action, and an optional timer forces the Malfunction state at intervals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;
using Oblelin.Game.Combat;

namespace Oblelin.Game
{
    using AI;
    using Combat.Missions;
    using global::Game.Combat.Scripts.Weapons_New;
    using global::Game.Combat.Scripts.Weapons_New.Weapons.Shooter;

    using Events = Engine.Events.EventBus;

    public class TurretLogic : MonoBehaviour
    {
        [SerializeField]
        private TurretWeaponType m_turretWeaponType;

        [SerializeField]
        private TurretType m_turretType;

        [SerializeField]
        private TurretState m_turretState;

        /// <summary>
        /// Holds one shooter per entry of m_projectileSpawns, filled once in Start; every shooter
        /// receives the same action each frame.
        /// </summary>
        private List<Shooter> m_shooters = new();

        private DamageableSearch m_damageableSearch;

        /// <summary>
        /// Active mask, copied from the hostile or friendly set by SetTargetLayerMask and pushed to
        /// the shooters and the search component, as m_targetBitMask also is.
        /// </summary>
        private LayerMask m_layerMask;
        [SerializeField]
        private LayerMask m_hostileLayerMask;
        [SerializeField]
        private LayerMask m_friendlyLayerMask;

        private LayerMask m_targetLayerMask;
        [SerializeField]
        private LayerMask m_hostileTargetLayerMask;
        [SerializeField]
        private LayerMask m_friendlyTargetLayerMask;

        private Engine.General.Runtime.BitMasks.TargetBitMask m_targetBitMask;
        [SerializeField]
        private Engine.General.Runtime.BitMasks.TargetBitMask m_hostileTargetBitMask;
        [SerializeField]
        private Engine.General.Runtime.BitMasks.TargetBitMask m_friendlyTargetBitMask;

        [SerializeField]
        private ShooterConfig m_shooterConfig;

        /// <summary>
        /// Shared action passed to every shooter each frame; it is ACTIVE only while CanShoot holds
        /// and BLOCKED otherwise.
        /// </summary>
        [SerializeField]
        private ShooterAction m_shooterAction;

        [SerializeField]
        private float m_attackRange = 10.0f;

        private const float SEARCH_RADIUS = 360.0f;

        private const float TURRET_HEAD_ROTATION_SPEED = 6.0f;

        private const float TURRET_JOINT_ROTATION_SPEED = 6.0f;

        [SerializeField]
        private GameObject m_turretHead;

        [SerializeField]
        private GameObject m_turretJoint;

        [SerializeField]
        private GameObject m_minigunLeftBarrel;

        [SerializeField]
        private GameObject m_minigunRightBarrel;

        private BaseDamageable m_turretTarget;

        [SerializeField]
        private List<Transform> m_projectileSpawns;

        /// <summary>
        /// Written only by RotateTurretHead, so it can be stale after a target is lost. CanShoot
        /// covers this by checking target validity first.
        /// </summary>
        private bool m_isFacingTarget = false;

        private const float TARGET_FACING_ANGLE = 5.0f;

        [SerializeField]
        private List<VisualEffect> m_shotVFX = new();

        [SerializeField]
        private bool m_isMalfunctioning;
        [SerializeField]
        private float m_minMalfunctionCooldown = 20.0f;
        [SerializeField]
        private float m_maxMalfunctionCooldown = 30.0f;
        /// <summary>
        /// Seconds left before a forced malfunction, rerolled within the min/max range at Start and
        /// each time a malfunction triggers.
        /// </summary>
        private float m_malfunctionCooldown;

        [SerializeField]
        private VisualEffect m_malfunctionVFX;

        [SerializeField]
        private GameObject m_interactable;

        [SerializeField]
        private AK.Wwise.Event m_startMoveSoundPlayEvent;
        [SerializeField]
        private AK.Wwise.Event m_minigunShootSoundPlayEvent;
        [SerializeField]
        private AK.Wwise.Event m_flamethrowerShootSoundPlayEvent;

        private bool m_isFlameActive = false;

        /// <summary>
        /// Degrees each barrel turns per frame, ramped between 0 and MAX_BARREL_ROTATION_SPEED.
        /// </summary>
        private float m_barrelRotation;
        private const float BARREL_ROTATION_SPEED = 1.0f;
        private const float MAX_BARREL_ROTATION_SPEED = 50.0f;

        [SerializeField]
        private Vector3 m_aimOffset = Vector3.up;

        private void Start()
        {
            // The search component must be fetched before SetTurretType, which writes masks into
            // it.
            m_damageableSearch = GetComponent<DamageableSearch>();

            // Runs before InitShooters. The shooter list is still empty, so only the masks are set
            // here, and InitShooters then reads them.
            SetTurretType(m_turretType);

            Events.AddListener<TurretType>(TurretEvents.SET_TURRET_TYPE, SetTurretType);
            Events.AddListener<TurretState>(TurretEvents.SET_TURRET_STATE, SetTurretState);
            Events.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);

            InitShooters();
            m_malfunctionCooldown = UnityEngine.Random.Range(m_minMalfunctionCooldown, m_maxMalfunctionCooldown);
            m_malfunctionVFX.Stop();
            // The interactable shows only when the turret starts in Malfunction.
            m_interactable.SetActive(m_turretState == TurretState.Malfunction);
        }

        /// <summary>
        /// Each shooter gets an empty owner, this turret's masks and a new DamageHandler per
        /// request, and reports finished shots through OnFinalizeEvent.
        /// </summary>
        private void InitShooters()
        {
            foreach (var projectileSpawn in m_projectileSpawns)
            {
                var shooter = m_shooterConfig.Create();
                shooter.Owner = new global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic>();
                shooter.Transform = projectileSpawn;
                shooter.LayerMask = m_layerMask;
                shooter.TargetMask = m_targetBitMask;
                shooter.OnFinalizeEvent += OnFinalizeEvent;
                shooter.GetDamageHandler = GetDamageHandler;
                shooter.Init();

                m_shooters.Add(shooter);
            }
        }

        private DamageHandler GetDamageHandler()
            => new();

        private void UpdateShootersMasks()
        {
            foreach (var shooter in m_shooters)
            {
                shooter.LayerMask = m_layerMask;
                shooter.TargetMask = m_targetBitMask;
            }
        }

        private void UpdateDamageableSearchMasks()
        {
            m_damageableSearch.LayerMask = m_layerMask;
            m_damageableSearch.TargetMask = m_targetBitMask;
        }

        /// <summary>
        /// Unsubscribes from the static bus so it no longer calls into this destroyed turret, then
        /// detaches from and destroys each shooter.
        /// </summary>
        private void OnDestroy()
        {
            Events.RemoveListener<TurretType>(TurretEvents.SET_TURRET_TYPE, SetTurretType);
            Events.RemoveListener<TurretState>(TurretEvents.SET_TURRET_STATE, SetTurretState);
            Events.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);

            foreach (var shooter in m_shooters)
            {
                shooter.OnFinalizeEvent -= OnFinalizeEvent;
                shooter.Destroy();
            }
        }

        private void Update()
        {
            // Disabled and Malfunction skip all of the work below, including the shooter ticks.
            if (m_turretState == TurretState.Disabled || m_turretState == TurretState.Malfunction)
            {
                return;
            }

            // Searching and aiming do not both happen in one frame, so a newly found target is
            // first turned toward on the next frame.
            if (IsTurretTargetValid())
            {
                RotateTurretHead();
                RotateTurretJoint();
            }
            else
            {
                AcquireTarget();
            }

            UpdateShootingLogics();

            UpdateShooters();

            if (m_turretWeaponType == TurretWeaponType.Minigun)
            {
                UpdateBarrelRotation();
            }

            // The malfunction timer runs only on turrets flagged m_isMalfunctioning, and only
            // while they are Enabled or Pending.
            if (m_isMalfunctioning && IsTurretActive())
            {
                UpdateMalfunctionState();
            }
        }

        /// <summary>
        /// While ACTIVE, the per-frame step grows by 1 degree; otherwise it shrinks by 1, clamped
        /// to 0..50. After 10 active frames, each barrel turns 10 degrees per frame, the left and
        /// right in opposite directions.
        /// </summary>
        private void UpdateBarrelRotation()
        {
            if (m_shooterAction == ShooterAction.ACTIVE)
            {
                m_barrelRotation += BARREL_ROTATION_SPEED;
            }
            else if (m_barrelRotation > 0)
            {
                m_barrelRotation -= BARREL_ROTATION_SPEED;
            }

            m_barrelRotation = Mathf.Clamp(m_barrelRotation, 0, MAX_BARREL_ROTATION_SPEED);
            m_minigunLeftBarrel.transform.Rotate(0, 0, m_barrelRotation);
            m_minigunRightBarrel.transform.Rotate(0, 0, -m_barrelRotation);
        }

        private bool IsTurretActive()
            => m_turretState == TurretState.Enabled || m_turretState == TurretState.Pending;

        private bool IsTurretTargetValid()
             => m_turretTarget != null && !m_turretTarget.IsDead;

        /// <summary>
        /// Pending turrets aim and track but never fire. For example, with range 10, a target 9.5
        /// away and head yaw within 5 degrees gives true, while a target 10.5 away gives false.
        /// </summary>
        private bool CanShoot()
        {
            if (m_turretState != TurretState.Enabled || !IsTurretTargetValid())
            {
                return false;
            }

            float targetDistance = Vector3.Distance(m_turretTarget.transform.position, transform.position);
            return m_isFacingTarget && m_attackRange >= targetDistance;
        }

        private void UpdateShootingLogics()
        {
            if (CanShoot())
            {
                m_shooterAction = ShooterAction.ACTIVE;
            }
            else
            {
                StopShooting();
            }
        }

        /// <summary>
        /// Clearing the flame flag makes the next finalize event post the flamethrower sound again.
        /// </summary>
        private void StopShooting()
        {
            m_shooterAction = ShooterAction.BLOCKED;
            if (m_turretWeaponType == TurretWeaponType.Flamethrower && m_isFlameActive)
            {
                m_isFlameActive = false;
            }
        }

        private void UpdateShooters()
        {
            foreach (Shooter shooter in m_shooters)
            {
                shooter.Update(m_shooterAction);
            }
        }

        /// <summary>
        /// Counts down with frame time. On reaching zero it switches to Malfunction, rerolls the
        /// next cooldown, and shows the malfunction effect and the interactable. It then ticks the
        /// shooters once with BLOCKED, because Update skips shooter ticks from the next frame on.
        /// </summary>
        private void UpdateMalfunctionState()
        {
            if (m_malfunctionCooldown > 0)
            {
                m_malfunctionCooldown -= Time.deltaTime;
            }

            if (m_malfunctionCooldown <= 0)
            {
                m_turretState = TurretState.Malfunction;
                m_malfunctionCooldown = UnityEngine.Random.Range(m_minMalfunctionCooldown, m_maxMalfunctionCooldown);
                m_malfunctionVFX.Play();
                m_interactable.SetActive(true);
                StopShooting();
                UpdateShooters();
            }
        }

        /// <summary>
        /// Called by shooters when a shot completes. The flamethrower sound is posted once per
        /// burst, while the shot effects play on every call.
        /// </summary>
        private void OnFinalizeEvent()
        {
            switch (m_turretWeaponType)
            {
                case TurretWeaponType.Minigun:
                    break;
                case TurretWeaponType.Flamethrower:
                    if (!m_isFlameActive)
                    {
                        m_isFlameActive = true;
                        m_flamethrowerShootSoundPlayEvent.Post(gameObject);
                    }
                    break;
            }
            PlayVFX();
        }

        private void PlayVFX()
        {
            foreach (var vfx in m_shotVFX)
            {
                vfx.Play();
            }
        }

        /// <summary>
        /// A TurretType value not listed here leaves the previous masks in place but still pushes
        /// them out.
        /// </summary>
        private void SetTargetLayerMask()
        {
            switch (m_turretType)
            {
                case TurretType.Hostile:
                    m_layerMask = m_hostileLayerMask;
                    m_targetLayerMask = m_hostileTargetLayerMask;
                    m_targetBitMask = m_hostileTargetBitMask;
                    break;
                case TurretType.Friendly:
                    m_layerMask = m_friendlyLayerMask;
                    m_targetLayerMask = m_friendlyTargetLayerMask;
                    m_targetBitMask = m_friendlyTargetBitMask;
                    break;
            }

            UpdateShootersMasks();
            UpdateDamageableSearchMasks();
        }

        public void SetTurretType(TurretType turretType)
        {
            m_turretType = turretType;
            SetTargetLayerMask();
            // Blocking the action and clearing the target force a fresh search under the new masks
            // on the next frame.
            m_shooterAction = ShooterAction.BLOCKED;
            SetTarget(null);
        }

        public void SetTurretState(TurretState turretState)
        {
            m_turretState = turretState;
            m_shooterAction = ShooterAction.BLOCKED;
            SetTarget(null);

            if (m_turretState != TurretState.Malfunction)
            {
                m_malfunctionVFX.Stop();
            }
        }

        /// <summary>
        /// Picks the nearest living damageable returned by the search, with -1 marking that nothing
        /// is chosen yet. For example, distances of 2 (dead), 5 and 3 select the one at 3, and ties
        /// keep the earlier entry. With no candidates the old target stays; with only dead ones it
        /// becomes null.
        /// </summary>
        public virtual void AcquireTarget()
        {
            var targets = m_damageableSearch.GetTargets(transform.position, SEARCH_RADIUS, m_attackRange);
            if (targets.Count == 0)
            {
                return;
            }

            BaseDamageable target = null;
            BaseDamageable possibleTarget = null;
            float targetDistance = -1.0f;

            for (var i = 0; i < targets.Count; i++)
            {
                possibleTarget = targets[i];

                if (possibleTarget.IsDead)
                {
                    continue;
                }

                float diatance = Vector3.Distance(transform.position, possibleTarget.transform.position);

                if (targetDistance < 0)
                {
                    targetDistance = diatance;
                    target = possibleTarget;
                }
                else if (diatance < targetDistance)
                {
                    targetDistance = diatance;
                    target = possibleTarget;
                }
            }

            SetTarget(target);
        }

        /// <summary>
        /// The start-move sound posts on every non-null assignment. Because searching stops while a
        /// target stays valid, that is once per acquisition.
        /// </summary>
        private void SetTarget(BaseDamageable target)
        {
            m_turretTarget = target;
            if (target != null)
            {
                m_startMoveSoundPlayEvent.Post(gameObject);
            }
        }

        /// <summary>
        /// Turns the head in yaw only. The direction is flattened, converted into the turret root's
        /// local space, and approached by a Slerp fraction of deltaTime*6, about 0.1 of the
        /// remaining angle per frame at 60 fps. The turret counts as facing the target when the yaw
        /// difference is within 5 degrees.
        /// </summary>
        private void RotateTurretHead()
        {

            var direction = m_turretTarget.transform.position - m_turretHead.transform.position;
            direction.y = 0;
            var rotation = Quaternion.LookRotation(transform.InverseTransformDirection(direction));
            m_turretHead.transform.localRotation = Quaternion.Slerp(m_turretHead.transform.localRotation, rotation, Time.deltaTime * TURRET_HEAD_ROTATION_SPEED);

            if (Quaternion.Angle(Quaternion.Euler(0, m_turretHead.transform.localRotation.eulerAngles.y, 0), Quaternion.Euler(0, rotation.eulerAngles.y, 0)) <= TARGET_FACING_ANGLE)
            {
                m_isFacingTarget = true;
                return;
            }

            m_isFacingTarget = false;
        }

        /// <summary>
        /// Aims at the target raised by m_aimOffset, then drops the local Y Euler angle, so the
        /// joint keeps only pitch and roll and never yaws in local space.
        /// </summary>
        private void RotateTurretJoint()
        {
            var direction = m_turretTarget.transform.position + m_aimOffset - m_turretJoint.transform.position;
            var rotation = Quaternion.LookRotation(transform.InverseTransformDirection(direction));
            m_turretJoint.transform.localRotation = Quaternion.Slerp(m_turretJoint.transform.localRotation, rotation, Time.deltaTime * TURRET_JOINT_ROTATION_SPEED);
            m_turretJoint.transform.localRotation = Quaternion.Euler(m_turretJoint.transform.localRotation.eulerAngles.x, 0, m_turretJoint.transform.localRotation.eulerAngles.z);
        }

        private void OnMissionOver(MissionData missionData)
        {
            // to turn off the shooting when player die or the mission is over
            SetTurretState(TurretState.Disabled);
        }
    }
}

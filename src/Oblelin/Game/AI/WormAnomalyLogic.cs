/*
 * Worm anomaly that switches between underground and surface, driven by a behaviour tree and an
 * animator. Setup wires the animator into weapon and animation logic, hands the movement logic and
 * itself to the tree, and listens for WORM_STATE_CHANGED in the animator's context. Going
 * underground turns off collisions, avoidance and lights and dispatches HIDE. SetWormState to
 * Surface reverses that, performs a melee attack and dispatches SHOW, then sets the animator bool.
 * It also exposes IK aiming, pooled warning effects and fireball shooting.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
    public class WormAnomalyLogic : AnomalyCharacterLogic
    {
        public enum WormState
        {
            Undeground,
            Surface
        }
        
                
        [SerializeField] private AIMovementLogic m_movementLogic;
        [SerializeField] private AIAnimationLogic m_animationLogic;
        [SerializeField] private AnimatorParameter m_undegroundParam;
        [SerializeField] private GameObject[] m_lights;
        [SerializeField] private Transform m_shootingPoint;
        [SerializeField] private Transform m_laserPoint;
        [SerializeField]  private UserManagedVfx m_warningCircleVFX;
        [SerializeField] private Transform m_ikEffector;
        [SerializeField] private LineRenderer m_laserRenderer;
        [SerializeField] private Rig m_rig;

        private WormAnomalyWeapon m_weapon;
        private BaseVfx m_warningCircle;
        private const string START_HIDDEN_VAR_NAME = "StartHidden";
        /// <summary>
        /// Shader property that sets the fire warning effect's length.
        /// </summary>
        private static readonly int LENGTH_ID = Shader.PropertyToID("Length");
        /// <summary>
        /// Animator state played to start directly in underground idle.
        /// </summary>
        private static readonly int DEFAULT_HIDDEN_HASH = Animator.StringToHash("Underground.Idle");
        [SerializeField] private UserManagedVfx m_fireWarningVFX;
        private bool m_ikEnabled;
        private BaseVfx m_fireVFX;
        public Vector3 IkTargetPoint { get; set; }
        public Transform ShootingPoint => m_shootingPoint;

        public Transform LaserPoint => m_laserPoint;
        public LineRenderer LaserRenderer => m_laserRenderer;
        
        public bool IkEnabled
        {
            get => m_ikEnabled;
            // Setting this also sets the rig weight to 1 or 0, so the rig only affects the pose
            // while IK is enabled.
            set
            {
                m_ikEnabled = value;
                m_rig.weight = value ? 1 : 0;
            }
        }
        
        public WormState State { get; private set; }

        #region Overrides

        public override void DisableAI()
        {
            m_behaviorTreeManager.DisableAI();
        }

        public override void EnableAI()
        {
            m_behaviorTreeManager.EnableAI();
            // When the tree's StartHidden variable is true, the animator jumps to underground idle
            // and Update(0) applies the pose at once. The underground state is then applied
            // directly, without waiting for a state-exit event.
            if (m_behaviorTreeManager.TryGetVariable(START_HIDDEN_VAR_NAME, out bool value) && value)
            {
                m_animator.SetBool(m_undegroundParam, true);
                m_animator.Play(DEFAULT_HIDDEN_HASH);
                m_animator.Update(0);
                OnWormStateChanged(WormState.Undeground);
                return;
            }

            // Otherwise the worm starts on the surface, with no collision or light changes.
            State = WormState.Surface;
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Setup()
        {
            m_weaponLogic.Animator = m_animator;
            m_animationLogic.Animator = m_animator;
            
            base.Setup();
            m_behaviorTreeManager.SetVariableValue("MovementLogic", m_movementLogic);
            m_behaviorTreeManager.SetVariableValue("Character", this);
            m_movementLogic.Agent.updateRotation = true;

            // Listening in the animator's context receives the events that WormStateBehaviour
            // dispatches from this worm's animator.
            EventBus.WithContext(m_animator)
                .AddListener<WormState>(WormEvents.WORM_STATE_CHANGED, OnWormStateChanged);
            
            // SetWormState to Surface and ShootFireball rely on this cast succeeding.
            m_weapon = m_weaponLogic.ActiveWeapon as WormAnomalyWeapon;

            if (AutoEnableAI)
            {
                EnableAI();
            }
        }

        protected override void Update()
        {
            base.Update();
            // The effector follows IkTargetPoint even after death, since this runs before the
            // death check.
            if (IkEnabled)
            {
                m_ikEffector.position = IkTargetPoint;
            }
            
            if (Damageable.IsDead)
            {
                return;
            }
            // Passes the agent's horizontal velocity to the movement logic each frame.
            m_movementLogic.Move(m_agent.velocity.ToVector2XZ());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.WithContext(m_animator).RemoveListener<WormState>(WormEvents.WORM_STATE_CHANGED, OnWormStateChanged);

            // A warning circle still showing is returned to its pool.
            if (m_warningCircle != null)
            {
                m_warningCircle.Stop();
                m_warningCircle.Release();
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            m_weaponLogic.Disable();
            // The first weapon is removed only if it exists.
            if (m_weaponLogic.TryGetWeapon(0, out _))
            {
                m_weaponLogic.RemoveAt(0);
            }
            ECS.EntityManager.DestroyEntity(CharacterEntity);
        }

        public override void ResetTarget()
        {
            m_behaviorTreeManager.ResetTarget();
        }
        #endregion
        
        public void OnWormStateChanged(WormState newState)
        {
            State = newState;
            // Only the underground transition changes anything beyond State here; surface setup
            // happens in SetWormState.
            if (newState != WormState.Surface)
            {
                m_collider.enabled = false;
                m_steeringLogic.DisableCollisions();
                m_movementLogic.DisableAllCollisions = true;
                m_movementLogic.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                foreach (var lightObject in m_lights)
                {
                    lightObject.SetActive(false);
                }
                EventBus.Dispatch(CharacterEvents.HIDE, this);
            }
        }
        
        public void SetWormState(WormState targetState)
        {
            // Requests for the current state are ignored. State itself only changes when
            // OnWormStateChanged runs.
            if (targetState == State)
            {
                return;
            }

            if (targetState == WormState.Surface)
            {
                m_weapon.DoMeleeAttack();
                foreach (var lightObject in m_lights)
                {
                    lightObject.SetActive(true);
                }
                
                m_collider.enabled = true;
                m_movementLogic.DisableAllCollisions = false;
                m_movementLogic.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
                m_steeringLogic.EnableCollisions();
                EventBus.Dispatch(CharacterEvents.SHOW, this);
            }

            // For Underground, this bool is the only change; collisions and lights wait for
            // OnWormStateChanged.
            m_animator.SetBool(m_undegroundParam, targetState == WormState.Undeground);
        }

        public void ShowWarningCircle(float radius)
        {
            // Takes a pooled effect and plays it at this transform; its scale equals the radius on
            // all axes.
            m_warningCircle = BehaviourPool<BaseVfx,BaseVfxPool>.Get(m_warningCircleVFX).Pop().Play(transform);
            m_warningCircle.transform.localScale = new Vector3(radius, radius, radius);
        }

        public void HideWarningCircle()
        {
            // Must follow ShowWarningCircle. Clearing the reference keeps OnDestroy from releasing
            // it again.
            m_warningCircle.Stop();
            m_warningCircle.Release();
            m_warningCircle = null;
        }

        public void ShootFireball()
        {
            m_weapon.ShootFireball();
        }

        public void ShowFireWarning(Vector3 start, Vector3 end)
        {
            var length = end - start;
            var magnitude = length.magnitude;

            var center = (start + end) * 0.5f;
            // Dividing by the magnitude normalizes the direction for LookRotation. For start
            // (0,0,0) and end (0,0,4), Length is 4, the center is (0,0,2) and the effect faces +Z.
            length /= magnitude;
            m_fireVFX = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_fireWarningVFX).Pop();
            m_fireVFX.VisualEffects[0].SetFloat(LENGTH_ID, magnitude);
            m_fireVFX.Play(center, Quaternion.LookRotation(length));
        }

        public void HideFireWarning()
        {
            // Must follow ShowFireWarning. Unlike HideWarningCircle, the reference is kept after
            // release.
            m_fireVFX.Stop();
            m_fireVFX.Release();
        }
    }
}

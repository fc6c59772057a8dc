/*
 * Task that brings a buried shell creature back above ground. OnStart fires the PopUp trigger,
 * calls the character's pop-up routine, suspends status effects, re-enables collisions, turns the
 * cached renderers on and dispatches a SHOW event with the character. OnUpdate turns the creature
 * toward the target by hand and finishes once the animator's under-ground bool is false. OnEnd
 * restores obstacle avoidance, the collider, rotation updates and status effects.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Oblelin.Game.Combat;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures/Shell")]
    public class PopupFromTheGround : CharacterAction<ShellCharacterLogic>
    {
        /// <summary>
        /// Public so PopupFromTheGroundAndHit fires the same trigger.
        /// </summary>
        public static readonly int POPUP_HASH = Animator.StringToHash("PopUp");
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedTransform m_target;

        [SerializeField]
        private SharedAIMovementLogic m_sharedAIMovementLogic;
        private AIMovementLogic m_movementLogic;
        private Animator m_animator;
        private const string POPUP_PARAM = "PopUp";
        private SkinnedMeshRenderer[] m_renderers;

        public override void OnAwake()
        {
            base.OnAwake();
            m_movementLogic = m_sharedAIMovementLogic.Value;
            m_animator = GetComponent<Animator>();
            // Cached once; GetComponentsInChildren skips inactive children, so only renderers
            // active at awake are switched on later.
            m_renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        }

        public override void OnStart()
        {
            base.OnStart();
            m_animator.SetTrigger(POPUP_HASH);
            Character.PopupFromGround();
            Character.DisableStatusEffects();
            m_movementLogic.DisableAllCollisions = false;
            // Rotation is driven directly in OnUpdate, so the movement logic must not also rotate.
            m_movementLogic.UpdateRotation = false;
            foreach (SkinnedMeshRenderer renderer in m_renderers)
            {
                renderer.enabled = true;
            }
            EventBus.Dispatch<BaseCharacterLogic>(CharacterEvents.SHOW, Character);
        }

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value != null)
            {
                Vector3 direction = m_target.Value.position - transform.position;
                // Zeroing the height keeps the turn a yaw around the vertical axis.
                direction.y = 0f;
                Quaternion targetRotation = Quaternion.FromToRotation(Vector3.forward, direction.normalized);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation,
                    m_movementLogic.Agent.angularSpeed * Time.deltaTime);
            }

            // Finishes on the first frame the bool reads false; it stays Running while the bool is
            // true.
            if (!m_animator.GetBool(GoUnderGround.UNDER_HASH))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Rotation updates and status effects switched off in OnStart are turned back on here.
            m_movementLogic.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
            m_movementLogic.Collider.enabled = true;
            m_movementLogic.UpdateRotation = true;
            Character.EnableStatusEffects();
        }
    }
}

/*
 * Behavior-tree action that sends a shell creature underground. OnStart fires the dig animation,
 * switches off rotation, collisions and navmesh following, and suspends status effects. OnUpdate
 * watches the dig layer of the Animator to decide when to turn toward the target and when to
 * succeed. OnEnd applies the hidden state only if the dig clip actually reached its end, and
 * re-enables status effects in every case.
 */
using Game.General.Scripts.Player.Base;
using UnityEngine;
using Oblelin.Game.Character;
using Oblelin.Engine.Events;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Creatures/Shell")]
    public class GoUnderGround : CharacterAction<ShellCharacterLogic>
    {
        public static readonly int UNDER_HASH = Animator.StringToHash("UNDER");
        public static readonly int DIG_HASH = Animator.StringToHash("Dig");
        const string UNDER_PARAM = "UNDER";
        const string DIG_PARAM = "Dig";
        const float ROTATION_TIME = 0.5f;

        [SerializeField] BehaviorDesigner.Runtime.SharedTransform m_target;
        [SerializeField] SharedAIMovementLogic m_sharedAIMovementLogic;

        AIMovementLogic m_movementLogic;
        Animator m_animator;
        SkinnedMeshRenderer[] m_renderers;
        /// <summary>
        /// Animator layer where the dig state plays; OnUpdate and OnEnd both read it.
        /// </summary>
        const int DIG_LAYER_INDEX = 1;

        public override void OnAwake()
        {
            base.OnAwake();
            m_movementLogic = m_sharedAIMovementLogic.Value;
            m_animator = GetComponent<Animator>();
            m_renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        }

        public override void OnStart()
        {
            base.OnStart();

            m_animator.SetBool(UNDER_HASH, false);
            m_animator.SetTrigger(DIG_HASH);

            Character.Dig();

            m_movementLogic.UpdateRotation = false;
            m_movementLogic.DisableAllCollisions = true;
            m_movementLogic.FollowNavmesh = false;

            Character.DisableStatusEffects();
            // HIDE carries the character as its payload, so event bus listeners learn which
            // creature is going under.
            EventBus.Dispatch<BaseCharacterLogic>(CharacterEvents.HIDE, Character);
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if(m_target.Value == null)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }
            AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(DIG_LAYER_INDEX);

            if(info.shortNameHash == DIG_HASH)
            {
                // Turning starts only past the halfway point of the dig clip (normalizedTime 0.5).
                // It stays on the horizontal plane and moves at the agent's angular speed per
                // second.
                if(info.normalizedTime > ROTATION_TIME)
                {
                    Vector3 direction = m_target.Value.position - transform.position;
                    direction.y = 0;
                    Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, direction.normalized);
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, m_movementLogic.Agent.angularSpeed*Time.deltaTime);
                }

                // Any other state on the dig layer, including the moments before the Dig state is
                // entered, keeps the task Running.
                if(info.normalizedTime >= 1f)
                {
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
                }
            }


            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
        }

        public override void OnEnd()
        {
            AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(DIG_LAYER_INDEX);
            // If the dig was interrupted (the state is not Dig, or the clip is under 1), hiding is
            // skipped, so the creature stays visible and its collider stays on.
            if (info.shortNameHash == DIG_HASH && info.normalizedTime >= 1f)
            {
                Character.Damageable.ClearStatusEffects();
                m_movementLogic.Collider.enabled = false;
                m_movementLogic.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                m_movementLogic.UpdateRotation = true;
                foreach (var renderer in m_renderers)
                {
                    renderer.enabled = false;
                }
            }
            // Runs on every path to balance the DisableStatusEffects call in OnStart.
            Character.EnableStatusEffects();
        }
    }
}

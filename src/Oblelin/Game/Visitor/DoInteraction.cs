/*
 * Behavior tree action that walks a visitor to a chosen interactable, lines it up with the
 * interaction point, plays the interactable's timeline and succeeds when that timeline ends.
 * OnStart stops the NavMeshAgent and turns off its position updates, so during the task the
 * character moves by feeding a direction to the input logic rather than by path following.
 * OnUpdate runs three phases in order, each gated by a flag: it approaches until m_arrived is set,
 * rotates and settles until m_faceInteraction is set, then waits for m_done, which only the
 * timeline continuation sets. OnEnd hands position control back to the agent and releases the
 * interactable.
 */
using System.Threading;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using UnityEngine.Serialization;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;
using Vector3Extensions = Oblelin.Engine.Vector3Extensions;

namespace Oblelin.Game.Visitor
{
    [TaskCategory("Visitor")]
    public class DoInteraction : BaseVisitorInteraction
    {
        [SerializeField]
        private SharedVisitorInteractable m_interactable;

        [SerializeField]
        private float m_minDistance = 0.1f;

        /// <summary>
        /// Fraction of the remaining gap closed per second while rotating; at 3 and a 60 fps frame
        /// (deltaTime about 0.0167), each frame covers about 5 percent of what is left.
        /// </summary>
        [SerializeField]
        private float m_positionLerpSpeed = 3f;

        private VisitorInteractable m_target;

        private bool m_done;
        private bool m_arrived;
        private bool m_faceInteraction;

        private UnityEngine.AI.NavMeshAgent m_agent;
        private Transform m_interactionTransform;
        /// <summary>
        /// Created in OnStart and cancelled in OnEnd when the timeline has not ended, which signals
        /// the continuation registered in StartInteraction.
        /// </summary>
        private CancellationTokenSource m_token;

        public override void OnAwake()
        {
            base.OnAwake();

            m_agent = Character.NavMeshAgent;
            
            m_interactionLogic = Character.DualInteractionLogic;
            m_inputLogic = Character.InputLogic as global::Game.General.Scripts.Player.VisitorInputLogic;
            m_animationLogic = Character.GetComponent<global::Game.General.Scripts.Player.PlayerAnimationLogic>();
            m_controller = Character.GetComponent<CharacterController>();
        }

        public override void OnStart()
        {
            base.OnStart();

            m_arrived = false;
            m_faceInteraction = false;
            m_done = false;

            m_target = m_interactable.Value;
            Character.GoToInteraction = true;
            
            // The agent is stopped and detached from the transform so that navigation does not
            // override the input-driven movement and the direct transform writes below.
            m_agent.isStopped = true;
            Character.NavMeshAgent.updatePosition = false;

            m_interactionTransform = m_target.InteractionTransform;
            m_token = new CancellationTokenSource();
        }
        
        private void StartInteraction()
        {
            m_target.Activate(m_interactionLogic)
                .UnityContinueWith(OnTimelineEnd, m_token.Token);
        }
        
        public override TaskStatus OnUpdate()
        {
            if (!m_interactionLogic)
            {
                return TaskStatus.Failure;
            }

            if (!m_arrived)
            {
                // The direction is flattened to the XZ plane, so a target 0.05 units away
                // horizontally but 2 units higher still counts as reached.
                var dir = (m_interactionTransform.position - transform.position).ToVector2XZ();
                
                var distance = dir.magnitude;
                if (distance < m_minDistance)
                {
                    m_inputLogic.SetMoveVector(Vector2.zero);
                    m_arrived = true;
                    m_animationLogic.IsTimeline = true;
                }
                else
                {
                    // This normalizes to a unit vector so input speed does not depend on distance;
                    // for example, (3,4) with distance 5 becomes (0.6,0.8). The division is only
                    // reached when distance is at least m_minDistance.
                    dir /= distance;
                    m_inputLogic.SetMoveVector(dir);
                }

                m_interactionLogic.IsInteracting = true;

                return TaskStatus.Running;
            }

            if (!m_faceInteraction)
            {
                // Until RotateToward reports the rotation reached, the position keeps easing
                // toward the interaction point instead of snapping.
                if (!RotateToward(m_interactionTransform.rotation, 0.1f))
                {
                    transform.position = Vector3.Lerp(transform.position, m_interactionTransform.position,
                        m_positionLerpSpeed * Time.deltaTime);
                    return TaskStatus.Running;
                }

                // Snapping exactly onto the interaction transform before the timeline starts makes
                // the animation line up with the object; this block then runs once, since
                // m_faceInteraction is set right after.
                transform.position = m_interactionTransform.position;
                transform.rotation = m_interactionTransform.rotation;
                
                StartInteraction();

                m_faceInteraction = true;
            }

            if (m_done)
            {
                m_inputLogic.SetMoveVector(Vector2.zero);
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        private void OnTimelineEnd()
        {
            m_interactionLogic.FreeInteractable(true);
            m_animationLogic.IsTimeline = false;
            m_done = true;
        }

        public override void OnEnd()
        {
            // Warp resyncs the agent's internal position to where the transform was moved while
            // updatePosition was off; the transform then takes the agent's resolved position.
            m_agent.Warp(transform.position);
            transform.position = m_agent.nextPosition;
            base.OnEnd();

            // An unfinished interaction is cancelled and released with false; a finished one was
            // already released with true in OnTimelineEnd.
            if (!m_done)
            {
                m_token.Cancel();
                m_interactionLogic.FreeInteractable(false);
            }
            
            m_token?.Dispose();
            m_token = null;
                
            m_animationLogic.IsTimeline = false;
            m_interactionLogic.IsInteracting = false;
            
            m_agent.isStopped = false;
            Character.NavMeshAgent.updatePosition = true;
            Character.GoToInteraction = false;
        }
    }
}

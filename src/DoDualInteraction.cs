/*
 * Behaviour tree task for two visitors interacting with each other. It stops the nav agent and
 * hands animation to timeline mode, turns the visitor toward the target on the ground plane, and,
 * if this visitor is the inviter, starts the dual interaction once the turn is done. It then keeps
 * running until the interaction logic leaves the visitor-to-visitor state, and restores the agent
 * and animation in OnEnd.
 */
using System.Diagnostics;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Game.Building.Interactions;
using Debug = UnityEngine.Debug;
using Oblelin.Game.AI;

[TaskCategory("Visitor")]
public class DoDualInteraction : BaseVisitorInteraction
{
    [SerializeField] private SharedTransform m_target;

    private bool m_rotated;

    public override void OnStart()
    {
        base.OnStart();

        m_rotated = false;
        // The agent stops moving and stops writing the transform so the interaction can own the
        // visitor's position; OnEnd reverses both.
        Character.NavMeshAgent.updatePosition = false;
        Character.NavMeshAgent.isStopped = true;

        m_animationLogic.IsTimeline = true;
    }

    public override TaskStatus OnUpdate()
    {
        if (!m_rotated)
        {
            // A missing target skips the turn and the task moves on immediately.
            if (m_target.Value == null)
            {
                m_rotated = true;
            }
            else
            {
                Vector3 dir = (m_target.Value.position - transform.position).XZ().normalized;
                m_rotated = RotateToward(dir);
            }

            // Only the inviting side starts the interaction, and it does so once, on the frame the
            // turn completes; when the started task finishes, FinishDualInteraction runs.
            if (m_rotated && m_interactionLogic.IsInviter)
            {
                m_interactionLogic.CurrentTask = m_interactionLogic.StartDualInteraction().UnityContinueWith(() =>
                {
                    m_interactionLogic.FinishDualInteraction();
                });
            }

            // The frame on which the turn completes still returns Running; completion is checked
            // only from the next update.
            return TaskStatus.Running;
        }

        // Success comes from the interaction logic leaving the InteractWithVisitor state, not from
        // the started task itself.
        if (m_interactionLogic.InteractionState != VisitorInteractState.InteractWithVisitor)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        m_animationLogic.IsTimeline = false;
        Character.NavMeshAgent.isStopped = false;
        Character.NavMeshAgent.updatePosition = true;
    }
}

/*
 * Behaviour tree task in which a visitor turns to face a target and then plays a dialog
 * interaction with the player. Movement is held at zero and the nav agent is stopped for the
 * task's duration. After the turn, the dialog and the player interaction begin together, and the
 * task succeeds once the interaction logic leaves the player interaction state. OnEnd stops the
 * director and the dialog if they are still active and hands movement back to the agent.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Game;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Visitor;

public class DoPlayerInteraction : BaseVisitorInteraction
{
    [SerializeField] private SharedTransform m_target;
    private bool m_rotated;
    private VisitorInteractionExecutor m_executor;
    /// <summary>
    /// Set only when the interaction ends normally in OnUpdate; OnEnd uses it to tell a normal
    /// finish from an interrupted one.
    /// </summary>
    private bool m_done;

    public override void OnAwake()
    {
        base.OnAwake();
        m_executor = gameObject.GetComponentInChildren<VisitorInteractionExecutor>();
    }

    public override void OnStart()
    {
        base.OnStart();

        m_rotated = false;
        m_inputLogic.SetMoveVector(Vector2.zero);

        m_animationLogic.IsTimeline = true;

        Character.NavMeshAgent.updatePosition = false;
        Character.NavMeshAgent.isStopped = true;

        m_done = false;
    }

    public override TaskStatus OnUpdate()
    {
        // The move vector is zeroed on every update, not only in OnStart, so nothing else can make
        // the visitor walk during the interaction.
        m_inputLogic.SetMoveVector(Vector2.zero);

        var dir = (m_target.Value.position - transform.position).XZ().normalized;
        if (!m_rotated)
        {
            // Dialog and interaction start on the single frame the turn completes, and m_rotated
            // keeps them from starting twice.
            if (RotateToward(dir))
            {
                m_rotated = true;
                m_executor.PlayDialog();
                m_interactionLogic.InteractWithPlayer();
            }

            return TaskStatus.Running;
        }

        // A normal finish stops the director here, so OnEnd finds it already stopped.
        if (m_interactionLogic.InteractionState != VisitorInteractState.InteractWithPlayer)
        {
            m_done = true;
            m_interactionLogic.Director.Stop();
            return TaskStatus.Success;
        }

        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        // Covers an interrupted task whose director is still playing.
        if (m_interactionLogic.Director.state == UnityEngine.Playables.PlayState.Playing)
        {
            m_interactionLogic.Director.Stop();

        }

        // The dialog is stopped only when the task ended without the interaction finishing.
        if (!m_done)
        {
            m_executor.StopDialog();
        }

        m_animationLogic.IsTimeline = false;

        Character.NavMeshAgent.isStopped = false;
        Character.NavMeshAgent.updatePosition = true;
    }
}

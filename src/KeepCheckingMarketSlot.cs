/*
 * Behavior-tree task that holds a visitor at its market slot. OnStart freezes input, navigation
 * and the controller. OnUpdate first turns toward the shared target rotation and then keeps
 * running while the slot component stays on the entity. OnEnd restores what OnStart turned off.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using UnityEngine;

[TaskCategory("Visitor")]
public class KeepCheckingMarketSlot : BaseVisitorInteraction
{
    [SerializeField] private SharedQuaternion m_targetRotation;

    private bool m_rotated;

    public override void OnStart()
    {
        base.OnStart();
        // Reset here, so each run of the task turns toward the target again.
        m_rotated = false;
        m_inputLogic.SetMoveVector(Vector2.zero);
        m_animationLogic.IsTimeline = true;
        Character.NavMeshAgent.updatePosition = false;
        Character.NavMeshAgent.isStopped = true;
        m_controller.enabled = false;
    }

    public override TaskStatus OnUpdate()
    {
        if (!m_rotated)
        {
            if (RotateToward(m_targetRotation.Value, 0.1f))
            {
                m_rotated = true;
                
            }
            else return TaskStatus.Running;
        }
        
        // Once the slot component is removed the task fails, which ends it and runs OnEnd.
        if (ECS.Has<HasMarketPlaceSlotComponent>(Character.CharacterEntity))
        {
            return TaskStatus.Running;
        }
        else return TaskStatus.Failure;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        m_animationLogic.IsTimeline = false;
        m_controller.enabled = true;
        Character.NavMeshAgent.isStopped = false;
        Character.NavMeshAgent.updatePosition = true;
    }
}

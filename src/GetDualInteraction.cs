/*
 * Behavior-tree conditional that succeeds only when the visitor's dual interaction state equals
 * the state set on the task. It then writes the transform to head for into the shared target: the
 * player for InteractWithPlayer, and the dual partner for any other state.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.AI;
using Game.General.Scripts.Player;
using Oblelin.Engine;
using Game.General.Scripts;
using UnityEngine;
using UnityEngine.AI;

public class GetDualInteraction : CharacterConditional<VisitorLogic>
{
    [SerializeField] private SharedTransform m_target;
    [SerializeField] private VisitorInteractState m_targetInteractionState;
    
    private VisitorDualInteractionLogic m_interactionLogic;
    private NavMeshAgent m_agent;

    public override void OnAwake()
    {
        base.OnAwake();
        m_agent = Character.NavMeshAgent;
        m_interactionLogic = GetComponent<VisitorDualInteractionLogic>();
    }

    public override TaskStatus OnUpdate()
    {
        // When the states differ, the shared target is left untouched and the task fails.
        if (m_interactionLogic.InteractionState == m_targetInteractionState)
        {
            if (m_targetInteractionState == VisitorInteractState.InteractWithPlayer)
            {
                m_target.Value = Singleton<GameData>.Instance.Player.transform;
            }
            else
            {
                m_target.Value = m_interactionLogic.DualPartner.transform;
            }
            
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}

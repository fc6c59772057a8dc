/*
 * Behaviour tree action that tells the visitor's dual interaction logic to free its interactable,
 * failing if the GameObject has no such component.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game.General.Scripts.Player;
using UnityEngine;

[TaskCategory("Visitor")]
public class FreeInteractableObject : Action
{
    private VisitorDualInteractionLogic m_interactionLogic;

    public override void OnAwake()
    {
        base.OnAwake();
        m_interactionLogic = GetComponent<VisitorDualInteractionLogic>();
    }
    public override TaskStatus OnUpdate()
    {
        // Unity's boolean check on the component is false when it is missing or destroyed.
        if (!m_interactionLogic)
        {
            return TaskStatus.Failure;
        }

        m_interactionLogic.FreeInteractable(true);
        return TaskStatus.Success;
    }
}

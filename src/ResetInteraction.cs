/*
 * Behavior-tree conditional that resets the interaction and succeeds when the visitor logic
 * reports it needs a reset; otherwise it fails and changes nothing.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.AI;
using Game.General.Scripts.Player;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Mathematics;
using UnityEngine;

[TaskCategory("Visitor")]
public class ResetInteraction : Conditional
{
    private VisitorLogic m_logic;
    
    public override void OnAwake()
    {
        base.OnAwake();
        m_logic = GetComponent<VisitorLogic>();
    }

    public override TaskStatus OnUpdate()
    {
        if (m_logic.NeedsReset)
        {
            m_logic.ResetInteraction();
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}

/*
 * Behavior-tree conditional that copies the world position and rotation of the visitor's assigned
 * market place slot into shared variables. It succeeds when a slot is assigned and fails
 * otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Game.General.Scripts.Player;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

[TaskCategory("Visitor")]
public class GetMarketSlot : Conditional
{
    [SerializeField] private SharedVector3 m_targetPosition;
    [SerializeField] private SharedQuaternion m_targetRotation;
    
    private VisitorLogic m_logic;
    
    public override void OnStart()
    {
        base.OnStart();
        // The lookup sits in OnStart rather than OnAwake, so it runs again on every task start.
        m_logic = GetComponent<VisitorLogic>();
    }

    public override TaskStatus OnUpdate()
    {
        if (ECS.Has<HasMarketPlaceSlotComponent>(m_logic.CharacterEntity))
        {
            // The slot is its own entity, and its LocalToWorld gives the pose.
            var landToWorld = ECS.Get<LocalToWorld>(
                ECS.Get<HasMarketPlaceSlotComponent>(m_logic.CharacterEntity)
                .MarketPlaceSlot);
            
            m_targetPosition.Value = landToWorld.Position;
            m_targetRotation.Value = landToWorld.Rotation;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}

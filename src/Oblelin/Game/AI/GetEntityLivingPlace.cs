/*
 * A condition that copies the living-at entity and the living-at room entity from an entity's
 * LivingComponent into two shared entity variables. It fails, leaving both untouched, when the
 * entity has no such component.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("ECS")]
    public class GetEntityLivingPlace : Conditional
    {
        [SerializeField] 
        private SharedEntity m_entity;
        [SerializeField] 
        private SharedEntity m_livingAtEntity;
        [SerializeField] 
        private SharedEntity m_livingAtRoomEntity;
        
        public override TaskStatus OnUpdate()
        {
            // The component is checked first, so Get is only called on an entity that has it.
            if(ECS.Has<LivingComponent>(m_entity.Value))
            {
                LivingComponent livingComponent = ECS.Get<LivingComponent>(m_entity.Value);
                m_livingAtEntity.Value = livingComponent.LivingAt;
                m_livingAtRoomEntity.Value = livingComponent.LivingAtRoom;
                return TaskStatus.Success;
            }
            
            return TaskStatus.Failure;
        }
    }
}

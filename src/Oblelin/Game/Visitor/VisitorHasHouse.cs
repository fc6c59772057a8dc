/*
 * Behavior tree conditional that succeeds only when the visitor entity exists and has a
 * LivingComponent.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
    [TaskCategory("Visitor")]
    public class VisitorHasHouse : Conditional
    {
        [SerializeField]
        private SharedEntity m_visitor;

        public override TaskStatus OnUpdate()
        {
            // The existence check runs first, so Has is not asked about a destroyed entity.
            if (ECS.Exists((Entity)m_visitor.Value) && ECS.Has<LivingComponent>((Entity)m_visitor.Value))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}

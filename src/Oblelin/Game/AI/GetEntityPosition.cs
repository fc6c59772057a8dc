/*
 * A condition that writes an entity's Translation into a shared position, or the agent's own
 * position when the entity no longer exists, so it always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("ECS")]
    public class GetEntityPosition : Conditional
    {
        [SerializeField]
        private SharedEntity m_entity;
        [SerializeField]
        private SharedVector3 m_position;
        
        public override TaskStatus OnUpdate()
        {
            if (ECS.Exists(m_entity.Value))
            {
                m_position.Value = ECS.Get<Translation>(m_entity.Value).Value;
            }
            else
            {
                // Because of this fallback, a missing entity yields a position where the agent
                // already stands.
                m_position.Value = transform.position;
            }

            return TaskStatus.Success;
        }
    }
}

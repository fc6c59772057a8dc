/*
 * Sends the named event to the behavior tree on the target object, passing this task's transform
 * as the argument, and succeeds at once. The target must carry a BehaviorTree component.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class SendSniffEvent : Action
    {
        [SerializeField] private SharedString m_eventName = default;
        [SerializeField] private SharedGameObject m_target = default;

        public override TaskStatus OnUpdate()
        {
            m_target.Value.GetComponent<BehaviorTree>().SendEvent<object>( m_eventName.Value, transform );
            return TaskStatus.Success;
        }
    }
}

/*
 * Ends NavMesh following for the character's movement logic and succeeds in a single tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class Stop : Action
    {
        [SerializeField] private SharedAIMovementLogic m_movementLogic;

        public override void OnAwake()
        {
            // An unset shared value is filled from this object's AIMovementLogic. This also hands
            // it to other tasks that share the variable.
            if (m_movementLogic.Value == null)
            {
                m_movementLogic.Value = GetComponent<AIMovementLogic>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Unity's object truth test skips both a missing component and a destroyed one.
            if (m_movementLogic.Value)
            {
                m_movementLogic.Value.FollowNavmesh = false;
            }
            return TaskStatus.Success;
        }
    }
}

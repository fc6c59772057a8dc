/*
 * Drops the agent's current path and succeeds immediately, using the shared movement logic when
 * one is set.
 */
namespace Oblelin.Game.AI
{
    using BehaviorDesigner.Runtime.Tasks;
    using UnityEngine;

    public class ClearPath : Action
    {
        [SerializeField] private SharedAIMovementLogic m_sharedMovementLogic;

        private AIMovementLogic m_movementLogic;

        public override void OnAwake()
        {
            base.OnAwake();
            
            // Without a shared value, it falls back to the component on this object. Unlike
            // CharacterAction, it does not write the found component back to the shared variable.
            if (m_sharedMovementLogic.Value == null)
            {
                m_movementLogic = GetComponent<AIMovementLogic>();
            }
            else
            {
                m_movementLogic = m_sharedMovementLogic.Value;
            }
        }

        public override TaskStatus OnUpdate()
        {
            m_movementLogic.Agent.ResetPath();
            
            return TaskStatus.Success;
        }
    }
}

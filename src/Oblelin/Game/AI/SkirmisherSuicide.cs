/*
 * Task that hands m_lifeTime to the skirmisher's Suicide call once a target exists. Without a
 * target it fails; otherwise it succeeds in the same tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class SkirmisherSuicide : CharacterAction<SkirmisherCharacterLogic>
    {
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedTransform m_target;

        [SerializeField]
        private BehaviorDesigner.Runtime.SharedFloat m_lifeTime = 20f;

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
            {
                return TaskStatus.Failure;
            }
            // Called on every tick the task runs with a target.
            Character.Suicide(m_lifeTime.Value);
            return TaskStatus.Success;
        }
    }
}

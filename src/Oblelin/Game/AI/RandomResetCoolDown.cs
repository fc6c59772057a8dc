/*
 * Behavior-tree action that calls RandomResetCooldown on this GameObject's AIFunctionAgent on each
 * update and returns the status it gives.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat.HyperCube;

namespace Oblelin.Game.AI
{
    [TaskCategory("Monster")]
    public class RandomResetCoolDown : Action
    {
        AIFunctionAgent m_aiFuncAgent;

        public override void OnAwake()
        {
            m_aiFuncAgent = GetComponent<AIFunctionAgent>();
        }

        public override TaskStatus OnUpdate()
        {
            return m_aiFuncAgent.RandomResetCooldown();
        }
    }
}

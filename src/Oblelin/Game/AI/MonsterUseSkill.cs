/*
 * Behavior-tree action that asks this GameObject's AIFunctionAgent to use the skill named by
 * m_skillId, and returns whatever status that call gives back.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat.HyperCube;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Monster/Skills")]
    public class MonsterUseSkill : Action
    {
        [SerializeField] string m_skillId;

        AIFunctionAgent m_aiFuncAgent;

        public override void OnAwake()
        {
            m_aiFuncAgent = GetComponent<AIFunctionAgent>();
        }

        public override TaskStatus OnUpdate()
        {
            return m_aiFuncAgent.UseSkill(m_skillId);
        }
    }
}

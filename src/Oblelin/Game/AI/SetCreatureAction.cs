/*
 * Reports a creature action flag set for a target object to the combat manager singleton, and
 * succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory( "Creatures" )]
    public class SetCreatureAction : Action
    {
        [SerializeField] private SharedGameObject m_target = default;
        [BitMask, SerializeField] private CreatureActionType m_action = default;

        public override TaskStatus OnUpdate()
        {
            // GetDefaultGameObject falls back to this task's own object when the shared target is
            // empty.
            var targetGO = GetDefaultGameObject( m_target.Value );
            MonoSingleton<CombatManager>.Instance.SetCreatureAction( targetGO.transform, m_action );
            return TaskStatus.Success;
        }
    }
}

/*
 * Reports whether the target entity currently has an EmployeeItemNeedComponent. The entity is read
 * from the connected GraphProperty input each time Evaluate runs.
 */
using UnityEngine;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Boolean", "CheckEmployeeItemNeed")]
    public class CheckEmployeeItemNeedNode : ConditionNode
    {
        [Input()]
        [SerializeField]
        private GraphProperty<Entity> m_entityTarget;

        public override bool Evaluate()
        {
            return ECS.Has<EmployeeItemNeedComponent>(m_entityTarget.Value);
        }
    }
}

/*
 * A condition that converts the building position in the shared path result to world space and
 * stores it. It fails when the result does not call for a building attack or holds no building
 * entity.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.AI.Pathfinding;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class GetBuildingPosition : Conditional
    {
        [SerializeField] 
        private SharedPathResult m_pathResult;
        [SerializeField] 
        private SharedVector3 m_position;
   
        public override TaskStatus OnUpdate()
        {
            if (!m_pathResult.Value.AttackBuilding || m_pathResult.Value.building == Unity.Entities.Entity.Null)
            {
                return TaskStatus.Failure;
            }

            // The helper converts the path result's building position into a world position.
            m_position.Value = AIPathHelper.PathToWorldPos(m_pathResult.Value.BuildingPosition);
            return TaskStatus.Success;
        }
    }
}

/*
 * Resolves an employee's shelter room and passes it to the room views, and the room's building to
 * the building views. When the helper finds no shelter, both sets of views are cleared instead.
 * Validation also requires the employee tag.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    public class EmployeeShelterExtractor : EntityViewUI
    {
        [SerializeField] private DataReceiver<Entity>[] m_roomViews;
        [SerializeField] private DataReceiver<Entity>[] m_buildingViews;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) &&
                   ECS.Has<EmployeeTagComponent>(data);
        }
        
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            if (HousingHelper.TryGetEmployeeShelter(Data, out var entity))
            {
                m_roomViews.Setup(entity, process, instant, cancellationToken);
                // The building is derived from the resolved room, not from the employee.
                m_buildingViews.Setup(HousingHelper.GetRoomBuilding(entity), process, instant, cancellationToken);
            }
            else
            {
                m_roomViews.Clear(process, instant);
                m_buildingViews.Clear(process, instant);
            }
        }
    }
}

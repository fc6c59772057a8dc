/*
 * Forwards a room entity's building to child views, taking the building as the room's transform
 * parent.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Transforms;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class RoomBuildingExtractor : EntityViewUI
    {
        [SerializeField] private DataReceiver<Entity>[] m_buildingViews;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) &&
                   ECS.Has<RoomComponent>(data);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // The room must carry a Parent component, but validation checks only for
            // RoomComponent.
            var building = ECS.Get<Parent>(Data).Value;
            m_buildingViews.Setup(building, process, instant, cancellationToken);
        }
    }
}

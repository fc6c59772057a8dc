/*
 * Every frame, pushes two flags to the dispatcher: whether a preview building exists, and whether
 * it cannot be placed.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.General.Building;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BuildingPlacementTooltip
        : UIWidget,
            IUIEnumEventProvider<BuildingPlacementTooltip.BuildingPlacementState>
    {
        [System.Flags]
        public enum BuildingPlacementState
        {
            CantBuild = 1 << 0,
            HasPreviewEntity = 1 << 1,
        }

        private void Update()
        {
            var hasPreviewBuilding = BuildModeHelper.HasPreviewBuilding;
            // CantBuild is raised only while a preview exists, so it is cleared once the preview
            // is gone.
            var cantBuild = hasPreviewBuilding && BuildModeHelper.CantBuild;

            m_dispatcher.TryDispatchFlag(BuildingPlacementState.CantBuild, cantBuild);
            m_dispatcher.TryDispatchFlag(
                BuildingPlacementState.HasPreviewEntity,
                hasPreviewBuilding
            );
        }
    }
}

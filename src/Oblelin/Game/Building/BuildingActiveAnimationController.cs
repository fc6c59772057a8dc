/*
 * Sets the building's animation state from whether its entity has a BuildingActiveComponent when
 * checked, and forces it on or off in the base class's activation callbacks.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Building
{
    public class BuildingActiveAnimationController : BaseBuildingAnimationController
    {
        protected override void CheckActiveState()
        {
            bool active = ECS.Has<BuildingActiveComponent>(BuildingEntity);
            SetState(active);
        }

        protected override void OnActivated()
        {
            SetState(true);
        }

        protected override void OnDeactivated()
        {
            SetState(false);
        }
    }
}

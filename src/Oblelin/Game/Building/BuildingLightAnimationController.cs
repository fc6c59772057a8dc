/*
 * Sets the building's animation state from the current day phase when checked, and forces it on or
 * off in the base class's activation callbacks.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;

namespace Oblelin.Game.Building
{
    public class BuildingLightAnimationController : BaseBuildingAnimationController
    {
        protected override void CheckActiveState()
        {
            // Only the Evening phase counts as active, and any other phase sets the state off.
            bool active = ECS.GetExistingSystem<PhaseSystem>().CurrentPhase == DayPhase.Evening;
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

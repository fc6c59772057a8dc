/*
 * Feeds the base animation controller a state from solar output. It is active while the single
 * SolarEnergyProductionComponent value is above zero, and false whenever the building is
 * deactivated.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.GeneralECS.Common;
    using Game.Weather;
    using Unity.Entities;

    public class SolarPanelAnimationController: BaseBuildingAnimationController
    {
        private EntityQuery m_weatherEntityQuery;

        protected override void Awake()
        {
            base.Awake();
            
            m_weatherEntityQuery =
                ECS.CreateReadOnlyQuery<SolarEnergyProductionComponent>();
        }

        /// <summary>
        /// OnActivated uses the same test: a value of 0 gives false, and 0.3 gives true.
        /// </summary>
        protected override void CheckActiveState()
        {
            var currentState = GetCurrentDayLight() > 0;
            
            SetState(currentState);
        }

        protected override void OnActivated()
        {
            var currentState = GetCurrentDayLight() > 0;
            
            SetState(currentState);
        }

        protected override void OnDeactivated()
        {
            SetState(false);
        }

        private float GetCurrentDayLight()
        {
            // GetSingleton throws unless exactly one entity matches the query.
            return m_weatherEntityQuery.GetSingleton<SolarEnergyProductionComponent>().Value;
        }
    }
}

/*
 * Plays the base controller's building sounds while solar output is positive. A
 * SolarEnergyProductionComponent value above zero means active, and building deactivation always
 * means inactive.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Game.Weather;
    using Unity.Entities;

    public class SolarPanelSoundController: BaseBuildingSoundController
    {
        private EntityQuery m_weatherEntityQuery;

        protected override void Awake()
        {
            base.Awake();
            
            m_weatherEntityQuery =
                ECS.CreateReadOnlyQuery<SolarEnergyProductionComponent>();
        }

        /// <summary>
        /// Also runs when the world map closes. With an output of 0 it passes false, so the
        /// deactivate event posts only if the flag was set.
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
            return m_weatherEntityQuery.GetSingleton<SolarEnergyProductionComponent>().Value;
        }
    }
}

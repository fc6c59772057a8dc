/*
 * Plays the base controller's building sounds while wind output is positive. A
 * WindEnergyProductionComponent value above zero means active, and building deactivation always
 * means inactive.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.GeneralECS.Common;
    using Game.Weather;
    using Unity.Entities;

    public class WindTurbineSoundController: BaseBuildingSoundController
    {
        private EntityQuery m_weatherEntityQuery;

        protected override void Awake()
        {
            base.Awake();
            
            m_weatherEntityQuery =
                ECS.CreateReadOnlyQuery<WindEnergyProductionComponent>();
        }

        /// <summary>
        /// Also runs on Start, on Init and when the world map closes. A value of 0 passes false,
        /// which posts the deactivate event only if the flag was set.
        /// </summary>
        protected override void CheckActiveState()
        {
            var currentState = GetCurrentDayWindSpeed() > 0;
            
            SetState(currentState);
        }

        protected override void OnActivated()
        {
            var currentState = GetCurrentDayWindSpeed() > 0;
            
            SetState(currentState);
        }

        protected override void OnDeactivated()
        {
            SetState(false);
        }

        private float GetCurrentDayWindSpeed()
        {
            return m_weatherEntityQuery.GetSingleton<WindEnergyProductionComponent>().Value;
        }

    }
}

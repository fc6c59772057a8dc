/*
 * Feeds the base animation controller a state from wind output. It is active while the single
 * WindEnergyProductionComponent value is above zero, and false whenever the building is
 * deactivated.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.GeneralECS.Common;
    using Game.Weather;
    using Unity.Entities;

    public class WindTurbineAnimationController: BaseBuildingAnimationController
    {
        private EntityQuery m_weatherEntityQuery;

        protected override void Awake()
        {
            base.Awake();
            
            m_weatherEntityQuery =
                ECS.CreateReadOnlyQuery<WindEnergyProductionComponent>();
        }

        /// <summary>
        /// OnActivated uses the same test: a value of 0 gives false, and any positive value gives
        /// true.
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
            // GetSingleton throws unless exactly one entity matches the query.
            return m_weatherEntityQuery.GetSingleton<WindEnergyProductionComponent>().Value;
        }

    }
}

/*
 * ECS system that keeps the current weather on the entity holding the CurrentDayComponent
 * singleton. When it starts running, it adds a weather component and solar and wind production
 * components to that entity if they are missing, seeding production from the scene weather
 * multipliers. Each update copies the calendar's weather id onto the entity and dispatches end and
 * start events when the id changes. Update ordering after CalendarSystem and DaySystem lets the
 * calendar's current day be read after those systems run.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Calendar;
using Oblelin.Game.Phase;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Weather
{
    [UpdateAfter(typeof(CalendarSystem))]
    [UpdateAfter(typeof(DaySystem))]
    public class WeatherSystem : MainThreadSystemBase
    {
        /// <summary>
        /// This reads the WeatherComponent on the current-day singleton entity. It needs exactly
        /// one CurrentDayComponent entity, and that entity must already have a weather component.
        /// </summary>
        public WeatherComponent CurrentWeather => EntityManager.GetComponentData<WeatherComponent>(GetSingletonEntity<CurrentDayComponent>());

        public void SetWindEnergyProduction(float value)
        {
            // The current-day entity must already have the production component from
            // OnStartRunning, because SetComponentData cannot add a missing component.
            var singletonEntity = GetSingletonEntity<CurrentDayComponent>();
            var entityManager = EntityManager;
            entityManager.SetComponentData(singletonEntity, new WindEnergyProductionComponent()
            {
                Value = value
            });
        }
        
        public void SetSolarEnergyProduction(float value)
        {
            var singletonEntity = GetSingletonEntity<CurrentDayComponent>();
            var entityManager = EntityManager;
            entityManager.SetComponentData(singletonEntity, new SolarEnergyProductionComponent()
            {
                Value = value
            });
        }
        
        protected override void OnStartRunning()
        {
            base.OnCreate();

            // OnUpdate runs only while a NextDayComponent singleton exists.
            RequireSingletonForUpdate<NextDayComponent>();
            
            var currentWeather = ECS.GetExistingSystem<CalendarSystem>().Calendar.CurrentDay.Weather;
            var currentDay = GetSingletonEntity<CurrentDayComponent>();

            // Checking only for WeatherComponent keeps the three components from being added twice
            // when the system starts running again, since all three are added together here.
            if(EntityManager.HasComponent<WeatherComponent>(currentDay) == false)
            {
                EntityManager.AddComponentData(currentDay, new WeatherComponent()
                {
                    WeatherId = currentWeather.Id
                });
                    
                EntityManager.AddComponentData(currentDay, new SolarEnergyProductionComponent()
                {
                    Value = GetSolarEnergyProduction()
                });

                EntityManager.AddComponentData(currentDay, new WindEnergyProductionComponent()
                {
                    Value = GetWindEnergyProduction()
                });
            }
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            var currentWeather = ECS.GetExistingSystem<CalendarSystem>().Calendar.CurrentDay.Weather;
            var currentDay = GetSingletonEntity<CurrentDayComponent>();
            // The old component is read before it is overwritten, so the comparison below sees the
            // previous id.
            var previusWeatherId = CurrentWeather;
            
            EntityManager.SetComponentData<WeatherComponent>(currentDay, new WeatherComponent()
            {
                WeatherId = currentWeather.Id
            });

            // When the id is unchanged, nothing is dispatched. For example, a previous id of 3 and
            // a calendar id of 5 sends WEATHER_END carrying 3, then WEATHER_START carrying 5.
            if(previusWeatherId.WeatherId != currentWeather.Id)
            {
                EventBus.Dispatch<WeatherComponent>(WeatherEvents.WEATHER_END, previusWeatherId);
                // CurrentWeather is read again after SetComponentData, so the start event carries
                // the new id.
                EventBus.Dispatch<WeatherComponent>(WeatherEvents.WEATHER_START, CurrentWeather);
            }
        }
        
        private float GetSolarEnergyProduction()
        {
            var sceneWeather = Singleton<GameData>.Instance.SceneWeather;

            // With no scene weather, production defaults to a multiplier of 1.
            if(sceneWeather == null)
            {
                return 1;
            }
            
            return sceneWeather.Data.Config.SolarPowerMultiplier;
        }
        
        private float GetWindEnergyProduction()
        {
            var sceneWeather = Singleton<GameData>.Instance.SceneWeather;

            if(sceneWeather == null)
            {
                return 1;
            }
            
            return sceneWeather.Data.Config.WindPowerMultiplier;
        }
    }
}

/*
 * Completes simple achievements driven by global game events: respecs, weapons sold or bought,
 * employees hired and the number of maximally happy employees. The constructor registers straight
 * away, and the config type picks exactly one event listener. Register and unregister use mirrored
 * switches, so each listener added can also be removed. Counted events pass their running total
 * through a shared threshold check that either completes the achievement or stores the total as
 * progress, then broadcasts it as an achievement stat. A retroactive check reads the same totals
 * from telemetry data.
 */
using Oblelin.Game.Happiness;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
namespace Oblelin.Game.Achievements
{
    public class BaseAchievementData : AchievementData
    {
        private BaseAchievementConfig m_baseAchievementConfig;
        
        public BaseAchievementData(AchievementConfig achievementConfig)
        {
            m_achievementConfig = m_baseAchievementConfig = (BaseAchievementConfig)achievementConfig;
            // Registration happens in the constructor, so the listener is active as soon as the
            // object is created.
            RegisterEvents();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            // A type with no matching case adds no listener, so such an achievement can only be
            // completed by other paths.
            switch (m_baseAchievementConfig.BaseAchievementType)
            {
                case BaseAchievementType.Respec:
                    EventBus.AddListener(global::Game.General.Scripts.Building.CloningFacility.CloningEvents.ON_RESPEC, OnRespec);
                    break;
                
                case BaseAchievementType.WeaponsSold:
                    EventBus.AddListener<int>(TelemetryEvents.ON_WEAPONS_SOLD_INCREASED, OnWeaponsSoldIncreased);
                    break;
                
                case BaseAchievementType.WeaponsBought:
                    EventBus.AddListener<int>(TelemetryEvents.ON_WEAPONS_BOUGHT_INCREASED, OnWeaponsBoughtIncreased);
                    break;
                
                case BaseAchievementType.EmployeesHired:
                    EventBus.AddListener<int>(TelemetryEvents.ON_EMPLOYEES_HIRED_INCREASED, OnEmployeesHiredIncreased);
                    break;
                
                case BaseAchievementType.EmployeesHappy:
                    EventBus.AddListener<int>(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, OnEmployeesMaxHappyUpdated);
                    break;
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            // This switch has to match the one in RegisterEvents case for case, or a listener
            // would stay attached after unregistering.
            switch (m_baseAchievementConfig.BaseAchievementType)
            {
                case BaseAchievementType.Respec:
                    EventBus.RemoveListener(global::Game.General.Scripts.Building.CloningFacility.CloningEvents.ON_RESPEC, OnRespec);
                    break;
                
                case BaseAchievementType.WeaponsSold:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_WEAPONS_SOLD_INCREASED, OnWeaponsSoldIncreased);
                    break;
                
                case BaseAchievementType.WeaponsBought:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_WEAPONS_BOUGHT_INCREASED, OnWeaponsBoughtIncreased);
                    break;
                
                case BaseAchievementType.EmployeesHired:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_EMPLOYEES_HIRED_INCREASED, OnEmployeesHiredIncreased);
                    break;
                
                case BaseAchievementType.EmployeesHappy:
                    EventBus.RemoveListener<int>(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, OnEmployeesMaxHappyUpdated);
                    break;
            }
        }

        private void CheckTelemetryData(int total, AchievementStatID achievementStatID)
        {
            // With RequiredAmount 5, a total of 3 is stored as completion count 3, while a total
            // of 5 or more completes the achievement.
            if (total >= m_baseAchievementConfig.RequiredAmount)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(total);
            }

            // INVALID_STAT_ID skips the stat broadcast while still tracking progress.
            if (achievementStatID != AchievementStatID.INVALID_STAT_ID)
            {
                EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (achievementStatID, total));
            }
        }

        /// <summary>
        /// A respec completes the achievement on the first event; it carries no count.
        /// </summary>
        private void OnRespec()
        {
            CompleteAchievement();
        }
        
        private void OnWeaponsSoldIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.WEAPONS_SOLD);
        }
        
        /// <summary>
        /// The achievement completes on any increase event, whatever the total passed in, and no
        /// stat is broadcast for weapons bought.
        /// </summary>
        private void OnWeaponsBoughtIncreased(int total)
        {
            CompleteAchievement();
        }
        
        private void OnEmployeesHiredIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.EMPLOYEES_HIRED);
        }

        private void OnEmployeesMaxHappyUpdated(int total)
        {
            // The happy-employee figure comes from the happiness event, so it only moves forward
            // when that event fires.
            CheckTelemetryData(total, AchievementStatID.HAPPY_EMPLOYEES);
        }
        
        public override void RetroactiveCompletionCheck()
        {
            // Totals come from the telemetry system's stored counters, so progress made while no
            // listener was attached can still be counted.
            var trackingData = Singleton<TelemetrySystem>.Instance.Get<BaseTelemetryData>();

            // Only weapons sold, weapons bought and employees hired are checked here; respec and
            // happy-employee achievements have no retroactive path.
            switch (m_baseAchievementConfig.BaseAchievementType)
            {
                case BaseAchievementType.WeaponsSold:
                    CheckTelemetryData(trackingData.WeaponsSoldCount, AchievementStatID.WEAPONS_SOLD);
                    break;
                
                case BaseAchievementType.WeaponsBought:
                    // At least one recorded purchase completes the achievement, matching the live
                    // handler that completes on any purchase event.
                    if (trackingData.WeaponsBoughtCount >= 1)
                    {
                        CompleteAchievement();
                    }
                    break;
                
                case BaseAchievementType.EmployeesHired:
                    CheckTelemetryData(trackingData.EmployeesHiredCount, AchievementStatID.EMPLOYEES_HIRED);
                    break;
            }
        }
    }
}

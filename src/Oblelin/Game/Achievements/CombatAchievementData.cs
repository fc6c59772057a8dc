/*
 * Completes combat achievements from mission results, mission-related events and telemetry
 * counters. The constructor registers immediately, and the config type selects exactly one
 * listener in RegisterEvents, mirrored case for case in UnregisterEvents. Mission-over handlers
 * first confirm the mission finished as Complete and has the right point-of-interest type, then
 * test one condition such as duration, damage taken or ability use. Event-only types complete on
 * the first event. Counter types pass the running total to a threshold check that either completes
 * or stores progress, and then broadcast the total as an achievement stat.
 */
using Oblelin.Game.Combat;
using Oblelin.Game.Combat.Missions;
using UnityEngine;
using Oblelin.Game.UI;
using Oblelin.Game.WorldMap;
using Game.CrewExpedition;
using Oblelin.Engine.Events;
namespace Oblelin.Game.Achievements
{
    public class CombatAchievementData : AchievementData
    {
        private CombatAchievementConfig m_combatAchievementConfig;

        public CombatAchievementData(AchievementConfig achievementConfig)
        {
            m_achievementConfig = m_combatAchievementConfig = (CombatAchievementConfig)achievementConfig;
            RegisterEvents();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            
            // Several types listen to the same MISSION_OVER event with different handlers, so only
            // the handler chosen by the type reacts to a mission ending.
            switch (m_combatAchievementConfig.CombatAchievementType)
            {
                case CombatAchievementType.CompleteStoryMission:
                    EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnStoryMissionOver);
                    break;
                
                case CombatAchievementType.CompleteNonStoryMission:
                    EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnNonStoryMissionOver);
                    break;
                
                case CombatAchievementType.CompleteDilemmaMission:
                    EventBus.AddListener(DilemmaMissionEvents.DILEMMA_MISSION_COMPLETED, OnDilemmaMissionCompleted);
                    break;
                
                case CombatAchievementType.CompleteCollectionMission:
                    EventBus.AddListener(CollectionMissionEvents.COLLECTION_MISSION_COMPLETED, OnCollectionMissionCompleted);
                    break;
                
                case CombatAchievementType.CompleteCrewExpedition:
                    EventBus.AddListener(CrewExpeditionEvents.EXPEDITION_REWARDS_COLLECTED, OnCrewExpeditionCompleted);
                    break;
                
                case CombatAchievementType.Redeploy:
                    EventBus.AddListener(MissionEvent.SPAWN_REDEPLOY_POD, OnRedeploy);
                    break;
                
                case CombatAchievementType.MissionTime:
                    EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnTimedMissionOver);
                    break;
                
                case CombatAchievementType.NoDamageReceived:
                    EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnNoDamageMissionOver);
                    break;
                
                case CombatAchievementType.NoActionsUsed:
                    EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnNoActionsMissionOver);
                    break;
                
                case CombatAchievementType.MudHud:
                    EventBus.AddListener<GameObject>(ChargerMudEvents.SHAKE_MUD_START, OnMudShake);
                    break;
                
                case CombatAchievementType.LootBoxesOpened:
                    EventBus.AddListener<int>(TelemetryEvents.ON_LOOT_BOXES_OPENED_INCREASED, OnLootBoxesOpenedIncreased);
                    break;
                
                case CombatAchievementType.LootObjectsCollected:
                    EventBus.AddListener<int>(TelemetryEvents.ON_LOOT_OBJECTS_COLLECTED_INCREASED, OnLootObjectsCollectedIncreased);
                    break;
                
                case CombatAchievementType.SecretSparklesCollected:
                    EventBus.AddListener<int>(TelemetryEvents.ON_SECRET_SPARKLES_COLLECTED_INCREASED, OnSecretSparklesCollectedIncreased);
                    break;
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            // Each case removes exactly the handler its matching case in RegisterEvents added; a
            // type added to one switch must also be added to the other.
            switch (m_combatAchievementConfig.CombatAchievementType)
            {
                case CombatAchievementType.CompleteStoryMission:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnStoryMissionOver);
                    break;
                
                case CombatAchievementType.CompleteNonStoryMission:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnNonStoryMissionOver);
                    break;
                
                case CombatAchievementType.CompleteDilemmaMission:
                    EventBus.RemoveListener(DilemmaMissionEvents.DILEMMA_MISSION_COMPLETED, OnDilemmaMissionCompleted);
                    break;
                
                case CombatAchievementType.CompleteCollectionMission:
                    EventBus.RemoveListener(CollectionMissionEvents.COLLECTION_MISSION_COMPLETED, OnCollectionMissionCompleted);
                    break;
                
                case CombatAchievementType.CompleteCrewExpedition:
                    EventBus.RemoveListener(CrewExpeditionEvents.EXPEDITION_REWARDS_COLLECTED, OnCrewExpeditionCompleted);
                    break;
                
                case CombatAchievementType.Redeploy:
                    EventBus.RemoveListener(MissionEvent.SPAWN_REDEPLOY_POD, OnRedeploy);
                    break;
                
                case CombatAchievementType.MissionTime:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnTimedMissionOver);
                    break;
                
                case CombatAchievementType.NoDamageReceived:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnNoDamageMissionOver);
                    break;
                
                case CombatAchievementType.NoActionsUsed:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnNoActionsMissionOver);
                    break;
                
                case CombatAchievementType.MudHud:
                    EventBus.RemoveListener<GameObject>(ChargerMudEvents.SHAKE_MUD_START, OnMudShake);
                    break;
                
                case CombatAchievementType.LootBoxesOpened:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_LOOT_BOXES_OPENED_INCREASED, OnLootBoxesOpenedIncreased);
                    break;
                
                case CombatAchievementType.LootObjectsCollected:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_LOOT_OBJECTS_COLLECTED_INCREASED, OnLootObjectsCollectedIncreased);
                    break;
                
                case CombatAchievementType.SecretSparklesCollected:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_SECRET_SPARKLES_COLLECTED_INCREASED, OnSecretSparklesCollectedIncreased);
                    break;
            }
        }
        
        /// <summary>
        /// Failed or otherwise unfinished missions are dropped first, then the mission's
        /// point-of-interest type must equal the one asked for.
        /// </summary>
        private void CheckMissionComplete(MissionData mission, PointOfInterestType pointOfInterestType)
        {
            if (mission.MissionStatus != MissionStatus.Complete)
            {
                return;
            }

            if (mission.PoIType == pointOfInterestType)
            {
                CompleteAchievement();
            }
        }
        
        private void OnStoryMissionOver(MissionData mission)
        {
            CheckMissionComplete(mission, PointOfInterestType.Story);
        }
        
        private void OnNonStoryMissionOver(MissionData mission)
        {
            CheckMissionComplete(mission, PointOfInterestType.Mission);
        }
        
        /// <summary>
        /// Dilemma, collection and crew expedition events carry no data, so receiving one completes
        /// the achievement.
        /// </summary>
        private void OnDilemmaMissionCompleted()
        {
            CompleteAchievement();
        }
        
        private void OnCollectionMissionCompleted()
        {
            CompleteAchievement();
        }
        
        private void OnCrewExpeditionCompleted()
        {
            CompleteAchievement();
        }

        /// <summary>
        /// Restricts the performance-based achievements to completed missions of the Story or
        /// Mission point-of-interest types; any other type is rejected.
        /// </summary>
        private bool IsCompletedActionMission(MissionData mission)
        {
            // Boss shouldn't count
            return mission.MissionStatus == MissionStatus.Complete &&
                (mission.PoIType == PointOfInterestType.Story ||
                mission.PoIType == PointOfInterestType.Mission);
        }

        private void OnTimedMissionOver(MissionData mission)
        {
            if (!IsCompletedActionMission(mission))
            {
                return;
            }
            
            // The comparison is inclusive: with RequiredMissionTime 120, a duration of exactly 120
            // completes, 120.5 does not.
            if (mission.Duration <= m_combatAchievementConfig.RequiredMissionTime)
            {
                CompleteAchievement();
            }
        }
        
        private void OnNoDamageMissionOver(MissionData mission)
        {
            if (!IsCompletedActionMission(mission))
            {
                return;
            }
            
            // Any nonzero damage received, however small, blocks this achievement for that
            // mission.
            if (mission.DamageReceived == 0)
            {
                CompleteAchievement();
            }
        }
        
        private void OnNoActionsMissionOver(MissionData mission)
        {
            if (!IsCompletedActionMission(mission))
            {
                return;
            }
            
            // A single ability use during the mission is enough to block completion.
            if (!mission.UsedAbility)
            {
                CompleteAchievement();
            }
        }
        
        private void OnRedeploy()
        {
            CompleteAchievement();
        }
        
        /// <summary>
        /// The mud object is ignored; the first shake event completes the achievement.
        /// </summary>
        private void OnMudShake(GameObject mudObject)
        {
            CompleteAchievement();
        }

        /// <summary>
        /// The threshold is passed in by each handler, so one routine serves all three counters.
        /// With a required amount of 10 and a total of 7, the count is stored as progress 7 and
        /// (stat, 7) is broadcast; at 10 it completes and still broadcasts.
        /// </summary>
        private void CheckTelemetryData(int total, int requiredAmount, AchievementStatID achievementStatID)
        {
            if (total >= requiredAmount)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(total);
            }

            // The stat broadcast happens on every call, whether or not the achievement completed.
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (achievementStatID, total));
        }

        private void OnLootBoxesOpenedIncreased(int total)
        {
            CheckTelemetryData(total, m_combatAchievementConfig.RequiredLootBoxesOpened, AchievementStatID.LOOT_BOXES_OPENED);
        }
        
        private void OnLootObjectsCollectedIncreased(int total)
        {
            CheckTelemetryData(total, m_combatAchievementConfig.RequiredLootObjectsCollected, AchievementStatID.LOOT_OBJECTS_COLLECTED);
        }
        
        private void OnSecretSparklesCollectedIncreased(int total)
        {
            CheckTelemetryData(total, m_combatAchievementConfig.RequiredSecretSparklesCollected, AchievementStatID.SECRET_SPARKLES_COLLECTED);
        }
    }
}

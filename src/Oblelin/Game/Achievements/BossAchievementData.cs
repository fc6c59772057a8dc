/*
 * Completes boss achievements when one particular mission objective ends in the Completed status
 * under an extra condition. Both types listen to the same objective-over event, and each handler
 * first filters on the objective id from the config and on the completed status. The no-death
 * variant checks the global death counter in telemetry, and the no-damage variant checks the
 * damage value carried by the event. Listeners are registered in the constructor, and the mirrored
 * switches keep register and unregister in step.
 */
using Oblelin.Game.Combat;
using Oblelin.Game.Combat.Missions;
using Oblelin.Engine;
using Oblelin.Engine.Events;
namespace Oblelin.Game.Achievements
{
    public class BossAchievementData : AchievementData
    {
        private BossAchievementConfig m_bossAchievementConfig;

        public BossAchievementData(AchievementConfig achievementConfig)
        {
            m_achievementConfig = m_bossAchievementConfig = (BossAchievementConfig)achievementConfig;
            // Registration happens at construction, so objectives ending before this object exists
            // are not seen.
            RegisterEvents();
        }
        
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            switch (m_bossAchievementConfig.BossAchievementType)
            {
                case BossAchievementType.NeverDie:
                    EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnNeverDie);
                    break;
                
                case BossAchievementType.DontTakeDamage:
                    EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnDontTakeDamage);
                    break;
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            switch (m_bossAchievementConfig.BossAchievementType)
            {
                case BossAchievementType.NeverDie:
                    EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnNeverDie);
                    break;
                
                case BossAchievementType.DontTakeDamage:
                    EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnDontTakeDamage);
                    break;
            }
        }
        
        
        private void OnNeverDie(MissionObjectiveEventData missionObjectiveEventData)
        {
            // All three conditions must hold; a completed objective with one or more recorded
            // player deaths leaves the achievement unchanged.
            if (missionObjectiveEventData.Node.Value.Id == m_bossAchievementConfig.MissionObjectiveConfig.Id &&
                missionObjectiveEventData.Data.ObjectiveStatus == MissionObjectiveStatus.Completed && 
                Singleton<TelemetrySystem>.Instance.Get<PlayerDeathsTelemetryData>().PlayerDeathCounter == 0)
            {
                CompleteAchievement();
            }
        }
        
        private void OnDontTakeDamage(MissionObjectiveEventData missionObjectiveEventData)
        {
            // The damage check uses the PlayerDamageReceived value carried by the event for this
            // objective, so only the damage recorded there counts.
            if (missionObjectiveEventData.Node.Value.Id == m_bossAchievementConfig.MissionObjectiveConfig.Id &&
                missionObjectiveEventData.Data.ObjectiveStatus == MissionObjectiveStatus.Completed && 
                missionObjectiveEventData.Data.PlayerDamageReceived == 0)
            {
                CompleteAchievement();
            }
        }
    }
}

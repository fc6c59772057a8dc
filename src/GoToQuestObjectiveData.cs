/*
 * Completes a go-to objective when the player reaches a trigger, a zone or a mission, chosen by
 * the config's GoToQuestObjectiveType. The constructor subscribes one handler for that type.
 * OnQuestObjectiveCompleted, or DestroyQuestObjectiveData before completion, removes it through a
 * switch that must match the constructor's choice of event, including the UseCustomizedCheckPoint
 * branch. Each handler ignores events unless the objective is Active. Reaching a location also
 * plays a sound on visible quest markers before completing.
 */
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Triggers;
using UnityEngine;
using static Oblelin.Engine.Events.EventBus;

public class GoToQuestObjectiveData : QuestObjectiveData
{
    private GoToQuestObjectiveConfig m_goToQuestObjectiveConfig;

    public GoToQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig) : base(questObjectiveConfig)
    {
        m_questObjectiveConfig = m_goToQuestObjectiveConfig = (GoToQuestObjectiveConfig)questObjectiveConfig;

        switch (m_goToQuestObjectiveConfig.GoToQuestObjectiveType)
        {
            case GoToQuestObjectiveType.GoToLocation:
                AddListener<TriggerData>(TriggerEvents.TRIGGER_ENTER, OnTriggerEntered);
                break;

            case GoToQuestObjectiveType.GoToZone:
                // Both checkpoint events deliver a Zone and share OnZoneLoaded; the removal code
                // must pick the same event from the same flag, or the handler stays subscribed.
                if (m_goToQuestObjectiveConfig.UseCustomizedCheckPoint)
                {
                    AddListener<Zone>(ZoneEvents.CUSTOM_ZONE_CHECK_POINT, OnZoneLoaded);
                }
                else
                {
                    AddListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
                }
                break;

            case GoToQuestObjectiveType.GoToMission:
                AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
                break;
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        // Completed objectives already unsubscribed in OnQuestObjectiveCompleted.
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Completed)
        {
            switch (m_goToQuestObjectiveConfig.GoToQuestObjectiveType)
            {
                case GoToQuestObjectiveType.GoToLocation:
                    RemoveListener<TriggerData>(TriggerEvents.TRIGGER_ENTER, OnTriggerEntered);
                    break;

                case GoToQuestObjectiveType.GoToZone:
                    if (m_goToQuestObjectiveConfig.UseCustomizedCheckPoint)
                    {
                        RemoveListener<Zone>(ZoneEvents.CUSTOM_ZONE_CHECK_POINT, OnZoneLoaded);
                    }
                    else
                    {
                        RemoveListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
                    }
                    break;

                case GoToQuestObjectiveType.GoToMission:
                    RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        switch (m_goToQuestObjectiveConfig.GoToQuestObjectiveType)
        {
            case GoToQuestObjectiveType.GoToLocation:
                RemoveListener<TriggerData>(TriggerEvents.TRIGGER_ENTER, OnTriggerEntered);
                break;

            case GoToQuestObjectiveType.GoToZone:
                if (m_goToQuestObjectiveConfig.UseCustomizedCheckPoint)
                {
                    RemoveListener<Zone>(ZoneEvents.CUSTOM_ZONE_CHECK_POINT, OnZoneLoaded);
                }
                else
                {
                    RemoveListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
                }
                break;

            case GoToQuestObjectiveType.GoToMission:
                RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
                break;
        }
    }

    private void OnTriggerEntered(TriggerData triggerData)
    {
        // Events arriving while the objective is not Active are dropped.
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Active)
        {
            return;
        }
        // Only triggers entered by an object tagged "Player" whose trigger ID equals TriggerId
        // count.
        if (triggerData.TriggeredBy.tag == "Player" && triggerData.ID == m_goToQuestObjectiveConfig.TriggerId)
        {
            PlayReachPositionSound();

            CompleteQuestObjective();
        }
    }

    private void PlayReachPositionSound()
    {
        // m_questMarkers comes from the base class; entries whose marker object is null are
        // skipped.
        foreach (var kvp in m_questMarkers)
        {
            GameObject qmObj = kvp.Value.QuestMarkerObject;

            if (qmObj != null)
            {
                PlayReachPositionSoundOnMarker(qmObj);
            }
        }
    }

    private void PlayReachPositionSoundOnMarker(GameObject marker)
    {
        // Only markers with a positive x scale get the reach sound, so a marker scaled to zero
        // stays silent.
        if (marker.transform.localScale.x > 0.0f)
        {
            SingletonScriptableObject<QuestSystemConfiguration>.Instance.GoToPosReachSfx.Post(marker);
        }
    }

    private void OnZoneLoaded(Zone zone)
    {
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Active)
        {
            return;
        }
        // Zones are compared by Id against TargetZone.
        if (zone.Id == m_goToQuestObjectiveConfig.TargetZone.Id)
        {
            CompleteQuestObjective();
        }
    }

    private void OnMissionStarted(MissionData missionData)
    {
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Active)
        {
            return;
        }

        // Matches the started mission's config Id against TargetMission's Id.
        if (missionData.Config.Id == m_goToQuestObjectiveConfig.TargetMission.Id)
        {
            CompleteQuestObjective();
        }
    }
}

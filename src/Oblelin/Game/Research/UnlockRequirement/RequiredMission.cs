/*
 * Decides whether mission progress meets an unlock condition: either one specific mission is
 * finished, or a minimum number of story or random missions is completed. m_missionRequirementType
 * picks the source that AreRequirementsMet reads. A single mission is looked up in the mission
 * state, and the counts come from mission telemetry. GetEventHandle subscribes to mission-over
 * events, signals listeners only for the configured mission, and returns an action that removes
 * that same delegate.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Combat.Missions;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class RequiredMission : IUnlockRequirement
    {
        [SerializeField]
        private MissionRequirementType m_missionRequirementType;

        [SerializeField]
        private MissionConfig m_missionConfig;

        /// <summary>
        /// Minimum completed count used by the two counting modes. The specific-mission mode
        /// ignores it.
        /// </summary>
        [SerializeField]
        private int m_requiredAmountOfMissions = 1;

        [SerializeField]
        private LocalizedString m_descLockey;

        public MissionConfig RequiredMissionConfig => this.m_missionConfig;

        public LocalizedString DescLockey => this.m_descLockey;

        public int RequiredAmountOfMissions => this.m_requiredAmountOfMissions;

        /// <summary>
        /// True for the two counting modes, where RequiredAmountOfMissions is the value the check
        /// uses.
        /// </summary>
        public bool RequiresNumberOfMissions()
        {
            return m_missionRequirementType == MissionRequirementType.NumberOfStoryMissionsCompleted ||
                m_missionRequirementType == MissionRequirementType.NumberOfRandomMissionsCompleted;
        }

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            switch (this.m_missionRequirementType)
            {
                case MissionRequirementType.SpecificMissionCompleted:
                    // Met only once the mission's recorded status is Complete. Any other status
                    // gives false.
                    return Singleton<GameData>.Instance.MissionState.GetMissionData(this.m_missionConfig).MissionStatus == MissionStatus.Complete;
                case MissionRequirementType.NumberOfStoryMissionsCompleted:
                    // The count is inclusive: with 3 required, a telemetry count of 3 passes.
                    return Singleton<TelemetrySystem>.Instance.Get<MissionTelemetryData>().StoryMissionCompleteCount >= m_requiredAmountOfMissions;
                case MissionRequirementType.NumberOfRandomMissionsCompleted:
                    return Singleton<TelemetrySystem>.Instance.Get<MissionTelemetryData>().RandomMissionCompleteCount >= m_requiredAmountOfMissions;
            }

            // Reached for any requirement type not handled by the switch.
            return false;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);

            Action UnlockRequirementEventDelegate(Action listener)
            {
                Action<MissionData> onMissionOver = data =>
                {
                    // This filter on m_missionConfig applies in every mode, so the counting modes
                    // are also notified only when that one mission ends.
                    if (this.m_missionConfig == data.Config)
                    {
                        listener.Invoke();
                    }
                };

                EventBus
                    .AddListener(
                        MissionEvent.MISSION_OVER,
                        onMissionOver);

                return () =>
                {
                    EventBus
                        .RemoveListener(
                            MissionEvent.MISSION_OVER,
                            onMissionOver);
                };
            }
        }   
    }
}

/*
 * Shows a mission's title and one row per objective whose config asks to appear in the mission
 * tracker, then keeps those rows in step with objective events from the event bus while enabled. A
 * started objective of this mission appends a row. A sub-objective update refreshes the matching
 * row's progress. An ended objective plays that row's complete state. Rows are matched to events
 * by comparing their ObjectiveData with == against the event's data. MissionObjectiveElementUI
 * draws one row: an optional "completed/total" counter, the localized objective text, and an On
 * state that follows the objective's completed status.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;


namespace Oblelin.Game.UI
{
    /// <summary>
    /// Data is the tracked MissionData; each entry in m_objectiveListView is an instance of
    /// m_objectiveElementPrefab holding one objective.
    /// </summary>
    public class MissionTrackerElementUI : DataWidget<MissionData>
    {
        [SerializeField]
        private TextTarget m_titleText;

        [SerializeField]
        private ListView m_objectiveListView;

        [SerializeField]
        private MissionObjectiveElementUI m_objectiveElementPrefab;
        public override UIEvent BuiltInEvents => UIEvent.On | UIEvent.Show;

        public void TriggerComplete()
        {
            // Same argument order as the row's RefreshProgress, where the third argument is the
            // instant flag, so false here plays the transition instead of snapping.
            m_dispatcher.Dispatch(UIEvent.On, true, false, default);
        }

        /// <summary>
        /// Rebuilds the rows from scratch in ActiveObjectives order, skipping hidden objectives;
        /// for example, three active objectives with the middle one hidden give two rows.
        /// </summary>
        public void RefreshObjectives()
        {
            // Clearing first keeps rows from an earlier mission or an earlier call from staying in
            // the list when data is set again.
            m_objectiveListView.RemoveAll();
            var activeObjectiveDatas = Data.ActiveObjectives;
            for (int i = 0; i < activeObjectiveDatas.Count; i++)
            {
                // A hidden objective gets no row, so later started, updated or over events for it
                // find no match and change nothing.
                if (!activeObjectiveDatas[i].ConfigNode.Value.ShowInMissionTracker)
                {
                    continue;
                }
                var objectiveElement = m_objectiveListView.Add(m_objectiveElementPrefab);
                MissionObjectiveElementUI.DataPack dataPack = new MissionObjectiveElementUI.DataPack
                {
                    ObjectiveData = activeObjectiveDatas[i].MissionObjectiveData,
                    ObjectiveConfig =activeObjectiveDatas[i].ConfigNode.Value,
                };
                // The row's OnDataSet calls RefreshProgress(true), so a row for an objective that
                // is already completed starts in its On state without animating.
                objectiveElement.Setup(dataPack);

            }
        }

        protected override void OnDataSet(MissionData data)
        {
            m_titleText.Set(data.Config.Name);
            // The title is set before the rows are rebuilt, and both come from the mission just
            // handed in.
            RefreshObjectives();
        }

        protected override void OnDataRelease(MissionData data)
        {
        }

        void OnObjectiveOver(MissionObjectiveEventData eventData)
        {
            // No mission has been set on this element yet, so there are no rows to match.
            if (Data == null)
            {
                return;
            }
            // Only the first matching row is completed; the return stops the search there.
            for (int i = 0; i < m_objectiveListView.Count; i++)
            {
                if (m_objectiveListView[i] is MissionObjectiveElementUI element && element.Data.ObjectiveData == eventData.Data)
                {
                    element.TriggerComplete();
                    return;
                }
            }
        }

        void OnMissionObjectiveStarted(MissionObjectiveEventData eventData)
        {
            if (Data == null)
            {
                return;
            }
            // Membership is checked against all of ObjectiveDatas, not only the active ones; the
            // new row is appended at the end of the list.
            if (Data.ObjectiveDatas.IndexOf(eventData.Data) > -1 && eventData.Node.Value.ShowInMissionTracker)
            {
                var objectiveElement = m_objectiveListView.Add(m_objectiveElementPrefab);
                MissionObjectiveElementUI.DataPack dataPack = new()
                {
                    ObjectiveData = eventData.Data,
                    ObjectiveConfig = eventData.Node.Value,
                };
                objectiveElement.Setup(dataPack);
            }
        }

        /// <summary>
        /// Only Item1 is used and the UniqueId is ignored; with an empty list the loop does
        /// nothing.
        /// </summary>
        void OnObjectiveUpdated((MissionObjectiveEventData, UniqueId) eventData)
        {
            var subObjective = eventData.Item1;
            for (int i = 0; i < m_objectiveListView.Count; i++)
            {
                if (m_objectiveListView[i] is MissionObjectiveElementUI element && element.Data.ObjectiveData == subObjective.Data)
                {
                    element.RefreshProgress();
                    return;
                }
            }
        }


        /// <summary>
        /// Events raised while the element is disabled are missed; rows catch up only when data is
        /// set again and RefreshObjectives rebuilds them.
        /// </summary>
        private void OnEnable()
        {
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_STARTED, OnMissionObjectiveStarted);
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
            EventBus.AddListener<(MissionObjectiveEventData, UniqueId)>(MissionObjectiveEvents.SUB_OBJECTIVE_UPDATE, OnObjectiveUpdated);
        }

        /// <summary>
        /// Removes the same three handlers that OnEnable added, so the bus keeps no reference to a
        /// disabled element.
        /// </summary>
        private void OnDisable()
        {
            EventBus.RemoveListener<(MissionObjectiveEventData, UniqueId)>(MissionObjectiveEvents.SUB_OBJECTIVE_UPDATE, OnObjectiveUpdated);
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_STARTED, OnMissionObjectiveStarted);
        }
    }

    public class MissionObjectiveElementUI : DataWidget<MissionObjectiveElementUI.DataPack>
    {
        [SerializeField]
        private TextTarget m_objectiveText;

        [SerializeField]
        private TextTarget m_objectiveProgressNumberText;

        public override UIEvent BuiltInEvents => UIEvent.On | UIEvent.Show;

        /// <summary>
        /// Recomputes the row from Data on each call; for example, 2 of 5 targets done with the
        /// counter enabled shows "2/5", and the text is empty when the config hides the counter or
        /// ObjectiveData is null.
        /// </summary>
        public void RefreshProgress(bool instant = false)
        {
            var progressData = Data.ObjectiveData;
            var objectiveConfig = Data.ObjectiveConfig;
            string progressText = objectiveConfig.ShowCompletionCounterOnUI && progressData != null ? $"{progressData.CompletedTargetCount}/{progressData.TotalTargetCount}" : string.Empty;
            m_objectiveProgressNumberText.Set(progressText);
            bool completed = progressData != null && progressData.ObjectiveStatus == MissionObjectiveStatus.Completed;
            var locPack = objectiveConfig.TextLocPack;
            // An empty term shows the config name with a notice and logs a warning that takes the
            // config asset as its context object; otherwise the whole loc pack goes to the text.
            if (string.IsNullOrEmpty(locPack.TextLoc.mTerm))
            {
                m_objectiveText.Set(objectiveConfig.name + " has empty lockey");
                Debug.LogWarning($"{objectiveConfig} has empty lockey", objectiveConfig);
            }
            else
            {
                m_objectiveText.Set(locPack);
            }
            // Dispatching only on a mismatch avoids replaying the transition on repeated
            // refreshes, and lets a no-longer-completed objective switch On back off.
            if (m_dispatcher.State.IsActive(UIEvent.On) != completed)
            {
                m_dispatcher.Dispatch(UIEvent.On, completed, instant);
            }
        }

        public void TriggerComplete()
        {
            // Sets On regardless of ObjectiveStatus; a later RefreshProgress with a status other
            // than Completed turns it off again.
            m_dispatcher.Dispatch(UIEvent.On, true, false);
        }

        protected override void OnDataSet(DataPack data)
        {
            // Instant, so a newly built row snaps to its state instead of animating.
            RefreshProgress(true);
        }

        protected override void OnDataRelease(DataPack data)
        {
        }

        /// <summary>
        /// Carries what one row needs: ObjectiveData supplies progress and status, and
        /// ObjectiveConfig supplies the text and display flags.
        /// </summary>
        public struct DataPack
        {
            public MissionObjectiveData ObjectiveData;
            public MissionObjectiveConfig ObjectiveConfig;
        }
    }

}

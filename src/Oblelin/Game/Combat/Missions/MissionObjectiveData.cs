/*
 * Per-objective state shared between the logic and event listeners: the target ids, which of them
 * are done, a timer and the status. The base logic's Setup resets it from the config, and each
 * subclass supplies CreateLogic to build its matching logic.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;

namespace Oblelin.Game.Combat.Missions
{
    public abstract class MissionObjectiveData
    {
        public List<UniqueId> TargetIds => m_targetIds;
        /// <summary>
        /// A set, so completing the same id twice still counts once in CompletedTargetCount.
        /// </summary>
        public HashSet<UniqueId> CompletedIds => m_completedIds;
        public int TotalTargetCount => m_targetIds.Count;
        public int CompletedTargetCount => m_completedIds.Count;
        public float PlayerDamageReceived { get; set; }

        public float TimerDuration
        {
            get => m_timerDuration;
            set => m_timerDuration = value;
        }

        public float TimeElapsed
        {
            get => m_timeElapsed;
            set => m_timeElapsed = value;
        }

        /// <summary>
        /// Clamped at zero: with duration 60 and 75 elapsed it gives 0, not -15.
        /// </summary>
        public float TimeRemaining => TimeElapsed < TimerDuration ? TimerDuration - TimeElapsed : 0;

        public TimerDisplayMode TimerDisplay
        {
            get => m_timerDisplay;
            set => m_timerDisplay = value;
        }

        /// <summary>
        /// Formats only the minutes and seconds of the span: 75 gives "01:15", and 3725 gives
        /// "02:05" because the hour is dropped.
        /// </summary>
        private string GetTimeSpanString(float sec) => TimeSpan.FromSeconds(sec).ToString(@"mm\:ss");

        public string GetTimerTextString()
        {
            switch(m_timerDisplay)
            {
                case TimerDisplayMode.Elapsed:
                    return GetTimeSpanString(TimeElapsed);

                case TimerDisplayMode.Remaining:
                    return GetTimeSpanString(TimeRemaining);

                case TimerDisplayMode.Proportion:
                    // Elapsed 30 of a 90 second duration gives "00:30 / 01:30".
                    return $"{GetTimeSpanString(TimeElapsed)} / {GetTimeSpanString(TimerDuration)}";

                default:
                    return "";
            }
        }

        public MissionObjectiveStatus ObjectiveStatus { get; set; }

        public abstract MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode);

        protected List<UniqueId> m_targetIds = new List<UniqueId>();
        protected HashSet<UniqueId> m_completedIds = new HashSet<UniqueId>();
        protected float m_timerDuration;
        protected float m_timeElapsed;
        private TimerDisplayMode m_timerDisplay;
    }
}

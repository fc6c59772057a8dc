/*
 * Records, for one day, every research whose progress changed, as a fraction of the points it
 * requires. OnInitialize subscribes to the progress-changed event and OnDisposed unsubscribes.
 * Each event adds or replaces the entry for that research config. OnFinalize does nothing, because
 * the list is kept up to date as events arrive.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Oblelin.Game.Research;
using static Oblelin.Game.Research.ResearchEvents;

namespace Oblelin.Game.TurnReport
{
    public class ResearchReportSystem : ReportProvider<TurnReportResearchData>
    {
        public override TurnReportResearchData GetDefaultData()
        {
            // Each day starts with an empty list, so only research that changed during that day
            // appears.
            return new TurnReportResearchData()
            {
                Researches = new ()
            };
        }

        protected override void OnInitialize()
        {
            EventBus.AddListener<(ResearchConfig Research, int Progress)>(ON_RESEARCH_PROGRESS_CHANGED, OnProgressChanged);
        }

        protected override void OnDisposed()
        {
            EventBus.RemoveListener<(ResearchConfig Research, int Progress)>(ON_RESEARCH_PROGRESS_CHANGED, OnProgressChanged);
        }

        private void OnProgressChanged((ResearchConfig Research, int Progress) evt)
        {
            // Find the state
            int index = m_current.Researches.FindIndex(rs => rs.Config == evt.Research);

            var state = new TurnReportResearchState()
            {
                Config = evt.Research,
                Progress = ((float)evt.Progress) / evt.Research.RequiredResearchPoints
            };

            // Replacing an existing entry keeps one entry per config, holding the latest progress.
            if (index < 0)
            {
                m_current.Researches.Add(state);
            }
            else
            {
                m_current.Researches[index] = state;
            }
        }

        protected override void OnFinalize()
        {
        }
    }
}

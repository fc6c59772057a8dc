/*
 * Binds a ResearchLink to a ResearchLine graphic and colours the line from the ECS research states
 * of the link's source and target. While data is set in play mode, it listens for state changes on
 * the event bus scoped to each end, and it removes both listeners when the data is released.
 * OnStateChanged also runs once on setup to set the initial colour.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Engine.UI;
    using Oblelin.Game.Research;
    using UnityEngine;
    using UnityEngine.UI;
    using Entity = Unity.Entities.Entity;

    public class ResearchLineView : DataReceiver<ResearchLink>
    {
        [SerializeField] private ResearchLine m_line;
        [SerializeField] private Color m_lockedColor;
        [SerializeField] private Color m_unlockedColor;

        protected override void OnDataRelease(ResearchLink data)
        {
            if (Application.isPlaying) {
                EventBus.WithContext(data.Source).RemoveListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnStateChanged);
                EventBus.WithContext(data.Target).RemoveListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnStateChanged);
            }
        }

        protected override void OnDataSet(ResearchLink data)
        {
            if (Application.isPlaying) {
                EventBus.WithContext(data.Source).AddListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnStateChanged);
                EventBus.WithContext(data.Target).AddListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnStateChanged);
            }

            // Layout is rebuilt immediately before the line is stretched to fill its parent.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_line.rectTransform);
            m_line.rectTransform.StretchToFillParent();
            OnStateChanged();
        }

        /// <summary>
        /// Each assignment narrows the Vector3 to Vector2, dropping z, and marks the line mesh
        /// dirty.
        /// </summary>
        public void SetLinePosition(Vector3 source, Vector3 destination)
        {
            m_line.Source = source;
            m_line.Destination = destination;
        }

        private void OnStateChanged()
        {
            if (Application.isPlaying)
            {
                Entity sourceResearch = Data.Source.Data.FindResearchEntity();
                Entity targetResearch = Data.Target.Data.FindResearchEntity();
                // If either research entity can't be found, an error is logged and the line keeps
                // its current colour.
                if (!ECS.Exists(sourceResearch) || !ECS.Exists(targetResearch)) {
                    Debug.LogError("Research entities does not exist");
                    return;
                }

                ResearchState sourceState = sourceResearch.GetState();
                ResearchState targetState = targetResearch.GetState();
                // Unlocked when both ends are Done, or when the target is Unlocked whatever the
                // source. A Done source with a target that is neither Done nor Unlocked stays
                // locked.
                bool unlocked = (sourceState.HasFlag(ResearchState.Done) && targetState.HasFlag(ResearchState.Done)) || targetState.HasFlag(ResearchState.Unlocked);
                m_line.color = unlocked ? m_unlockedColor : m_lockedColor;
            }
            else
            {
                // Outside play mode the line always shows the locked colour.
                m_line.color = m_lockedColor;
            }
        }
    }
}

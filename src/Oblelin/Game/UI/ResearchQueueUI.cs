/*
 * Shows a science lab's research queue in a reorderable list of ResearchQueueSlotUI slots, sized
 * to the lab's maximum queue size. Setup copies the lab's queued entities into a ListModel that
 * the list view renders. Dragging in the view calls back into the lab to reorder. While enabled,
 * queue change events from the event bus are mirrored into the model, which Setup must have
 * created first.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Engine.UI;
    using Oblelin.Game.Research;
    using System.Collections.Generic;
    using UnityEngine;
    using Entity = Unity.Entities.Entity;

    public class ResearchQueueUI : UIWidget
    {
        [SerializeField] private ReorderableListView m_queueList;
        [SerializeField] private ResearchQueueSlotUI m_queueSlotPrefab;

        private Entity m_scienceLab;
        private ListModel<Entity> m_queueModel;
        private void OnEnable()
        {
            EventBus.AddListener<ResearchEvents.ResearchQueueChangeEvent>(ResearchEvents.ON_RESEARCH_QUEUE_CHANGED, OnResearchQueueChanged);
        }

        private void OnDisable()
        {
            // Cancels any active drag before detaching from queue events.
            OblelinInputModule.CancelDrag();
            EventBus.RemoveListener<ResearchEvents.ResearchQueueChangeEvent>(ResearchEvents.ON_RESEARCH_QUEUE_CHANGED, OnResearchQueueChanged);
        }

        public void Setup(Entity scienceLab)
        {
            m_scienceLab = scienceLab;

            RectTransform rectTransform = (RectTransform)m_queueList.transform;
            // Resets the list's vertical offset to 0 while keeping x.
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);

            SetupList();
        }

        private void SetupList()
        {
            // The list gets the maximum queue size rather than queue.Length as its slot count.
            int size = m_scienceLab.GetMaxQueueSize();
            var queue = m_scienceLab.GetQueue();
            var entityList = new List<Entity>(queue.Length);
            for (int i = 0; i < queue.Length; i++) {
                // Each queue element wraps its entity in Value; only the entities go into the
                // model.
                entityList.Add(queue[i].Value);
            }
            m_queueModel = new ListModel<Entity>(entityList);

            m_queueList.Setup(
                m_queueModel,
                m_queueSlotPrefab,
                size,
                SetupSlot,
                ReorderResearch
            );
        }

        private void SetupSlot(ResearchQueueSlotUI slot, Entity research, int index)
        {
            // The entity argument is ignored; each slot finds its research by index through the
            // lab.
            slot.Setup(m_scienceLab, index);
        }

        private void ReorderResearch(int from, int to)
        {
            // The model is not changed here; it changes only in OnResearchQueueChanged.
            m_scienceLab.ReorderQueue(from, to);
        }

        private void OnResearchQueueChanged(ResearchEvents.ResearchQueueChangeEvent evt)
        {
            // Add appends the event's entity, Removed drops the entry at Index, and Moved shifts
            // it from OriginIndex to Index; any other mode is ignored.
            switch (evt.Mode)
            {
                case ResearchEvents.ResearchQueueChangeEvent.Change.Add:
                    m_queueModel.Add(evt.Entity);
                    break;
                case ResearchEvents.ResearchQueueChangeEvent.Change.Removed:
                    m_queueModel.Remove(evt.Index);
                    break;
                case ResearchEvents.ResearchQueueChangeEvent.Change.Moved:
                    m_queueModel.Move(evt.OriginIndex, evt.Index);
                    break;
            }
        }
    }
}

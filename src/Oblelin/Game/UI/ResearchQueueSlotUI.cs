/*
 * Represents one slot of a science lab's research queue. Given the lab entity and a slot index, it
 * looks up the research queued there. It then either shows a pooled ResearchManipulatorUI for it
 * or returns that element to the pool. Slot state goes to the UI event dispatcher as two custom
 * mask bits, IsEmpty and NoStamina. Their enum type is exposed through AdditionalEvents.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Engine.UI;
    using Oblelin.Game.Research;
    using System;
    using UnityEngine;
    using Entity = Unity.Entities.Entity;
    using Oblelin.Game.ActionPoint;

    public class ResearchQueueSlotUI : UIWidget, IUICustomEventProvider, IClearable
    {
        [SerializeField] private ResearchManipulatorUI m_elementPrefab;
        [SerializeField] private RectTransform m_elementParent;

        private ResearchManipulatorUI m_element;

        public Type AdditionalEvents => typeof(State);
        public Entity ScienceLab { get; private set; }
        public int SlotIndex { get; private set; }

        public void Setup(Entity scienceLab, int index)
        {
            ScienceLab = scienceLab;
            SlotIndex = index;
            RefreshState(true);
        }

        /// <summary>
        /// Clearing through IClearable empties the slot; the animation process argument is ignored.
        /// </summary>
        void IClearable.Clear(bool instant, IAnimationProcess process)
        {
            SetEmpty(instant);
        }

        public void RefreshState(bool instant = false)
        {
            // A lab entity that no longer exists is handled the same as an empty slot.
            Entity entity = ECS.Exists(ScienceLab) ? ResearchHelper.GetQueuedResearch(ScienceLab, SlotIndex) : Entity.Null;
            if (entity == Entity.Null) {
                SetEmpty(instant);
            }
            else {
                ResearchConfig researchConfig = entity.GetConfig<ResearchConfig>();
                // The element is created on first use and reused across refreshes until SetEmpty
                // returns it to the pool.
                if (m_element == null) {
                    CreateItem();
                }

                // The same Build arguments are used for the element and for the broadcast on this
                // slot's object, so both receive equal data.
                m_element.ISetupChildren(ResearchViewData.Build(entity, 0, true, ScienceLab), true);
                m_dispatcher.Dispatch((UIEventMask)State.IsEmpty, false, instant);
                gameObject.ISetup(ResearchViewData.Build(entity, 0, true, ScienceLab), SetupParameter.Broadcast());
            }

            // Check if queue item can start research
            m_dispatcher.Dispatch((UIEventMask)State.NoStamina, Singleton<ActionPointManager>.Instance.CurrentActionPoints == 0, instant);
        }

        /// <summary>
        /// Safe to repeat: with no element, only the IsEmpty flag is dispatched again.
        /// </summary>
        private void SetEmpty(bool instant)
        {
            if (m_element != null) {
                // Stored back in UIPool rather than destroyed; clearing the field makes the next
                // non-empty refresh call CreateItem.
                UIPool.Instance.Store(m_element, true);
                m_element = null;
            }

            m_dispatcher.Dispatch((UIEventMask)State.IsEmpty, true, instant);
        }

        private void CreateItem()
        {
            m_element = UIPool.Instance.Get(m_elementPrefab, m_elementParent);
            RectTransform rect = (RectTransform)m_element.transform;
            // Centre anchoring with a zero offset puts the element in the middle of
            // m_elementParent.
            rect.SetAnchor(UIUtility.UIOffsetType.Center);
            rect.anchoredPosition = Vector2.zero;
        }

        private enum State
        {
            /// <summary>
            /// Cast to UIEventMask when dispatched, next to the dispatcher's own mask values.
            /// </summary>
            IsEmpty = 1 << 20,
            NoStamina = 1 << 21,
        }
    }
}

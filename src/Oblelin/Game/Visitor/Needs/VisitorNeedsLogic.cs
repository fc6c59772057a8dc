using System;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Game.General.Scripts.Player;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    // Left out of the build: NeedsEvent stands in NeedsEvent.cs too (see README).
#if OBLELIN_DUPLICATE_COPY
    /// <summary>
    /// Bit values so a visitor can hold several needs at once, e.g. Homeless|Hungry = 3.
    /// </summary>
    [Flags]
    public enum NeedsEvent
    {
        None = 0,
        Homeless = 1,
        Hungry = 2,
        Unemployed = 4
    }
#endif

    public class VisitorNeedsLogic : MonoBehaviour
    {
        [SerializeField] private Image m_needSatisfiedIndicator;
        [SerializeField] private Sprite m_satisfiedSprite, m_notSatisifiedSprite;

        public VisitorLogic Owner { get; set; }

        private NeedsEvent m_needs;

        private void OnEnable()
        {
            EventBus.AddListener<NeedsEvent>(VisitorNeedsEvents.SET_NEEDS_EVENT, OnNeedsEvent);
            EventBus.AddListener<(Entity entity, NeedsEvent need, bool state)>(VisitorNeedsEvents.NEED_STATE_CHANGED, NeedStateChanged);
            // Events for other visitors are filtered by entity inside the handlers; every listener
            // receives every event.
            EventBus.AddListener<(Entity entity, bool state)>(VisitorEvents.NEED_SATISFIED, OnNeedSatisfied);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<NeedsEvent>(VisitorNeedsEvents.SET_NEEDS_EVENT, OnNeedsEvent);
            EventBus.RemoveListener<(Entity entity, NeedsEvent need, bool state)>(VisitorNeedsEvents.NEED_STATE_CHANGED, NeedStateChanged);
            EventBus.RemoveListener<(Entity entity, bool state)>(VisitorEvents.NEED_SATISFIED, OnNeedSatisfied);
        }

        /// <summary>
        /// Owner must be set before this, or the needs stay as they were.
        /// </summary>
        public void Init()
        {
            ReadNeedsState();
        }

        public bool HasNeeds()
        {
            return m_needs != NeedsEvent.None;
        }

        public NeedsEvent GetNeeds()
        {
            return m_needs;
        }

        private void OnNeedsEvent(NeedsEvent needsEvent)
        {
            Debug.Log($"Needs set to: {needsEvent} (should only be used for Debug).");
            m_needs = needsEvent;
        }

        private void OnNeedSatisfied((Entity entity, bool satisfied) eventData)
        {
            // Ignores the event for other visitors and while no Owner is assigned.
            if (Owner == null || Owner.CharacterEntity != eventData.entity)
            {
                return;
            }

            m_needSatisfiedIndicator.gameObject.SetActive(true);
            m_needSatisfiedIndicator.sprite = eventData.satisfied ? m_satisfiedSprite : m_notSatisifiedSprite;
            // Hides the marker after 2 seconds; a second event within that time schedules another
            // hide, so the first hide can end the newer display early.
            Invoke(nameof(HideSatisfiedIndicator), 2);
        }

        private void HideSatisfiedIndicator()
        {
            m_needSatisfiedIndicator.gameObject.SetActive(false);
        }

        private void NeedStateChanged((Entity entity, NeedsEvent, bool state) data)
        {
            if(Owner == null)
            {
                return;
            }

            if (Owner.CharacterEntity != data.entity)
            {
                return;
            }

            SetState(data.Item2, data.state);
        }

        /// <summary>
        /// Rebuilds the flags from the ECS need components on the owner's entity, one bit per
        /// component.
        /// </summary>
        private void ReadNeedsState()
        {
            if (Owner == null)
            {
                return;
            }

            Entity entity = Owner.CharacterEntity;

            SetState(NeedsEvent.Homeless, entity.Has<HousingNeedComponent>());
            SetState(NeedsEvent.Hungry, entity.Has<FoodNeedComponent>());
            SetState(NeedsEvent.Unemployed, entity.Has<JobNeedComponent>());
        }

        /// <summary>
        /// Sets or clears only the given bits, leaving other needs untouched.
        /// </summary>
        private void SetState(NeedsEvent need, bool state)
        {
            if (state)
            {
                m_needs |= need;
            }
            else
            {
                m_needs &= ~need;
            }
        }
    }
}

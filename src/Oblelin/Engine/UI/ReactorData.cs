using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// The condition of one reactor state: the UIEvent bits that must be on, those that must be off,
    /// and the values the registered enums must hold. A state without conditions is always valid.
    /// </summary>
    [Serializable]
    public class ReactorData
    {
        [Serializable]
        private struct EnumCondition
        {
            public int TypeId;
            public int Value;
        }

        [SerializeField] private UIEventMask m_activeEvents;
        [SerializeField] private UIEventMask m_inactiveEvents;
        [SerializeField] private EnumCondition[] m_enumConditions;

        /// <summary>
        /// The UIEvent bits this state depends on, so the reactor is told when any of them changes.
        /// </summary>
        public UIEvent GetEventMask()
        {
            return (UIEvent)(m_activeEvents | (int)m_inactiveEvents);
        }

        /// <summary>
        /// Adds the enum type ids this state depends on.
        /// </summary>
        public void AddTypes(in HashSet<int> types)
        {
            if (m_enumConditions == null)
            {
                return;
            }

            foreach (var condition in m_enumConditions)
            {
                types.Add(condition.TypeId);
            }
        }

        /// <summary>
        /// Reads the dispatcher state carried by the event: every active bit set, no inactive bit
        /// set, and each enum at its value (all its bits for a mask enum, 0 when never set).
        /// </summary>
        public bool IsValidForEvent(UIEventData evtData)
        {
            IUIEventState state = evtData.State;
            if (!state.ContainsMask(m_activeEvents))
            {
                return false;
            }

            for (int bit = 1; bit != 0; bit <<= 1)
            {
                if ((m_inactiveEvents & bit) != 0 && state.IsActive((UIEvent)bit))
                {
                    return false;
                }
            }

            if (m_enumConditions == null)
            {
                return true;
            }

            foreach (var condition in m_enumConditions)
            {
                if (UIEventIds.IsMask(condition.TypeId))
                {
                    if (!state.ContainsMask(condition.TypeId, condition.Value))
                    {
                        return false;
                    }
                }
                else
                {
                    int value = state.TryGetState(condition.TypeId, out int current) ? current : 0;
                    if (value != condition.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

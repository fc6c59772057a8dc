/*
 * One row of a stat list. StatItemUIData carries the current value, an optional value to compare
 * against, and a flag that switches comparison on. The widget sets the title, picks which value
 * text to show, forwards the data to an optional change widget, and raises added, removed and
 * row-parity states.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Localization;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct StatItemUIData
    {
        public IStatValue Value;
        public IStatValue CompareValue;
        /// <summary>
        /// When false, CompareValue is ignored by both widgets, so it may be left null.
        /// </summary>
        public bool IsComparing;

        public StatItemUIData(IStatValue value, IStatValue compareValue = null, bool isComparing = false)
        {
            Value = value;
            CompareValue = compareValue;
            IsComparing = isComparing;
        }
    }

    public class StatItemUIWidget : UIWidget, ISetupable<StatItemUIData>, IUICustomEventProvider
    {
        [SerializeField]
        private TextTarget m_statTitle;
        [SerializeField]
        private TextTarget m_statValue;
        [SerializeField]
        private StatItemChangeWidget m_changeWidget;

        public Type AdditionalEvents => typeof(State);

        public void Setup(StatKey key, StatItemUIData data)
        {
            m_statTitle.Set(key.ToLocalizationKey());
            Setup(data);
        }

        public void Setup(StatItemUIData data)
        {
            // The change widget is optional. The Unity object check skips it when it is unassigned
            // or destroyed.
            if (m_changeWidget)
            {
                m_changeWidget.Setup(data);
            }

            if (data.IsComparing == false)
            {
                m_statValue.Set(data.Value.ToString());
                m_dispatcher.Dispatch(State.IsAdded, false);
                m_dispatcher.Dispatch(State.IsRemoved, false);

                return;
            }

            // An EmptyStatValue on the compare side means the stat is new, and on the current side
            // it means the stat has gone away.
            bool isAdded = data.CompareValue is EmptyStatValue;
            bool isRemoved = data.Value is EmptyStatValue;

            // A removed stat shows its old value, because EmptyStatValue has no ToString override
            // and would print its type name.
            m_statValue.Set(isRemoved ? data.CompareValue.ToString() : data.Value.ToString());
            m_dispatcher.Dispatch(State.IsAdded, isAdded);
            m_dispatcher.Dispatch(State.IsRemoved, isRemoved);
        }

        public void SetOrderInList(int order)
        {
            // Lets the prefab style alternating rows; row 0 counts as even, and negative odd
            // orders give -1 and so count as odd.
            m_dispatcher.Dispatch(State.IsOrderEvenNumber, order % 2 == 0);
        }

        enum State
        {
            IsAdded = 0x8000,
            IsRemoved = 0x10000,
            IsOrderEvenNumber = 0x20000
        }
    }
}

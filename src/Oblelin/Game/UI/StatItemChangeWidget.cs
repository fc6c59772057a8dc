/*
 * Shows how a compared stat value differs from the current one: it displays the magnitude of the
 * difference and raises an Increase or Decrease state on the dispatcher. Outside comparison mode,
 * the text is cleared and both states are turned off.
 */
using System;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class StatItemChangeWidget : UIWidget, ISetupable<StatItemUIData>, IUICustomEventProvider
    {
        [SerializeField] TextTarget m_changeText;
        /// <summary>
        /// Exposes the State enum so the dispatcher can register these custom event values.
        /// </summary>
        public Type AdditionalEvents => typeof(State);

        public void Setup(StatItemUIData data)
        {
            if (data.IsComparing == false)
            {
                m_changeText.Set(string.Empty);
                m_dispatcher.Dispatch(State.Increase, false);
                m_dispatcher.Dispatch(State.Decrease, false);
                
                return;
            }

            // The difference is formatted with the current value's type and no sign. For example,
            // CompareValue 0.2 and Value 0.3 of type Percent give "10%".
            var diff = new FloatStatValue(data.CompareValue.GetAbsDiffWith(data.Value),
                data.Value.GetValueType());
            m_changeText.Set(diff.ToString());

            // Increase means the compared (old) value ranks below the current one. Each IStatValue
            // type orders by its own rule, and an EmptyStatValue or StringStatValue comparer
            // always returns 0, which leaves both states off.
            var compareResult = data.CompareValue.CompareTo(data.Value);
            m_dispatcher.Dispatch(State.Increase, compareResult < 0);
            m_dispatcher.Dispatch(State.Decrease, compareResult > 0);
        }

        enum State
        {
            Increase = 0x8000,
            Decrease = 0x10000
        }
    }
}

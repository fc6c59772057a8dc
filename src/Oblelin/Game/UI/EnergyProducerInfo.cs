/*
 * Fills a row describing an energy producer and tells the UI, through a custom event, whether the
 * row is for storage.
 */
using UnityEngine;
using System;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class EnergyProducerInfo : MonoBehaviour, IUICustomEventProvider
    {
        private enum ProductionState
        {
            /// <summary>
            /// Custom event bit, exposed through AdditionalEvents and cast to UIEventMask when
            /// dispatched.
            /// </summary>
            IsTypeStorage = 1 << 19,
        }

        [SerializeField] private UIEventDispatcher m_dispatcher;

        [SerializeField] private TextTarget m_localizedKey;
        [SerializeField] private TextTarget m_count;
        [SerializeField] private TextTarget[] m_values;


        public Type AdditionalEvents => typeof(ProductionState);

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// An empty key leaves the label as it was; every value target receives the same value.
        /// </summary>
        public void Setup(string localizedKey = "", int count = 0, int value = 0, bool isTypeStorage = false)
        {
            if (localizedKey != "")
            {
                m_localizedKey.Set(localizedKey);
            }

            m_count.Set(count);

            foreach (var val in m_values)
            {
                val.Set(value);
            }

            m_dispatcher.Dispatch((UIEventMask)ProductionState.IsTypeStorage, isTypeStorage);
        }
    }
}

/*
 * Extends the item quantity dispatcher with three extra UI event bits derived from the item:
 * whether it is equipment, whether it has more than one unit, and whether its quantity is
 * negative. The base refresh runs first, and then each bit is dispatched with its current truth
 * value.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using System;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemViewDispatcher : ViewDispatcher<ItemQuantity>, IUICustomEventProvider
    {
        public enum ExtraState
        {
            /// <summary>
            /// These bit values are cast to UIEventMask in Refresh, and AdditionalEvents exposes
            /// this enum type.
            /// </summary>
            IsEquipment = 1 << 12,
            MultipleQuantity = 1 << 13,
            QuantityLessThanZero = 1 << 14,
        }

        static readonly Type _additionalEvents = typeof(ExtraState);

        [SerializeField] UIEventDispatcher m_dispatcher = null;
        public Type AdditionalEvents => _additionalEvents;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected override bool IsValid()
        {
            // Only the linked dispatcher is required; without it the view counts as invalid.
            return m_dispatcher != null;
        }

        protected override bool IsValid(ItemQuantity data)
        {
            return base.IsValid(data);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            base.Refresh(process, instant, cancellationToken);
            m_dispatcher.Dispatch((UIEventMask)ExtraState.IsEquipment, Data.IsEquipment, false, cancellationToken);
            // Example: a quantity of 1 gives false here and a quantity of 2 gives true; a quantity
            // of 0 sets neither this bit nor QuantityLessThanZero.
            m_dispatcher.Dispatch((UIEventMask)ExtraState.MultipleQuantity, Data.Quantity > 1, false, cancellationToken);
            m_dispatcher.Dispatch((UIEventMask)ExtraState.QuantityLessThanZero, Data.Quantity < 0, false, cancellationToken);
        }
    }
}

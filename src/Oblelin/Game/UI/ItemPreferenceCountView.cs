/*
 * Shows a wanted item quantity and reports through a UI event whether a chosen storage can satisfy
 * it. Refresh writes the count first. It then asks the inventory how many of that item the storage
 * holds and dispatches the answer as an extra state flag. Each instance picks its own rule: either
 * any stock at all, or at least the shown quantity.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using System;
using UnityEngine;

#pragma warning disable 0649

namespace Oblelin.Game.UI
{
    public class ItemPreferenceCountView : ViewUI<ItemQuantity>, IUICustomEventProvider
    {
        enum AdditionalUIState
        {
            /// <summary>
            /// A single bit, cast to UIEventMask on dispatch and exposed through AdditionalEvents.
            /// </summary>
            IsSatisfied = 1 << 25,
        }

        enum SatisfiedType
        {
            SufficientInStorage,
            ExistInStorage
        }

        [SerializeField] protected UIEventDispatcher m_dispatcher = null;
        [SerializeField] private TextTarget m_textTarget = default;
        [SerializeField] StorageType m_storageType = StorageType.Inventory;
        [SerializeField] SatisfiedType m_satisfiedType = SatisfiedType.SufficientInStorage;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        public Type AdditionalEvents => typeof(AdditionalUIState);

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_textTarget.Set(Data.Quantity);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsSatisfied, IsSatisfied(), false);
        }

        private bool IsSatisfied()
        {
            int quantity = Singleton<InventorySystem>.Instance.GetStorage(m_storageType).GetQuantity(Data.ItemID);
            if (m_satisfiedType == SatisfiedType.ExistInStorage)
            {
                return quantity > 0;
            }
            else
            {
                // Example: the storage holds 3 and the shown quantity is 5, so this returns false,
                // while ExistInStorage would return true.
                return quantity >= Data.Quantity;
            }
        }
    }
}

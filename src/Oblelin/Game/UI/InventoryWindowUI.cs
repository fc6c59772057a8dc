/*
 * Modal window that shows the warehouse storage through a storage item view, using the default
 * item type groups, and announces its opening and closing on the event bus.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class InventoryWindowUI : UIModalWindow
    {
        [SerializeField]
        private StorageItemViewUI m_storageItemView;

        [SerializeField]
        private OblelinButton m_closeButton;

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // Added on every show and removed in BeforeHidden, keeping a single close handler per
            // showing.
            m_closeButton.OnClick.AddListener(RemoveWinodw);
            IStorage storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            m_storageItemView.Setup(storage, SingletonScriptableObject<GlobalUIConfig>.Instance.DefaultItemTypeUIGroup);
        }

        protected override void OnShown()
        {
            base.OnShown();
            EventBus.Dispatch(UIEvents.OPEN_INVENTORY);
        }

        protected override void BeforeHidden()
        {
            // Sent as the window begins hiding, pairing with OPEN_INVENTORY from OnShown.
            EventBus.Dispatch(UIEvents.CLOSE_INVENTORY);
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
        }
    }
}

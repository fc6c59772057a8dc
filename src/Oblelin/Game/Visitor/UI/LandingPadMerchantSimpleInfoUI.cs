/*
 * Displays one merchant as a portrait icon and a list of the items it sells. Setup stores the
 * pack, clears the list and adds one row per SellList entry with that entry's ItemQuantity, so
 * each call replaces the earlier contents.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadMerchantSimpleInfoUI : MonoBehaviour
    {
        [SerializeField] private Image m_merchantIcon;
        [SerializeField] private ListView m_merchantSellItemListView;
        [SerializeField] private DataReceiver<ItemQuantity> m_sellItemPrefab;

        public MerchantDataPack MerchantData { get; private set; }

        public void Setup(MerchantDataPack merchantShipData)
        {
            MerchantData = merchantShipData;
            m_merchantIcon.sprite = merchantShipData.PortraitIcon;
            m_merchantSellItemListView.Clear();
            var sellItemDataRange = merchantShipData.SellList;
            for (int i = 0; i < sellItemDataRange.Count; i++)
            {
                m_merchantSellItemListView
                    .Add(m_sellItemPrefab)
                    .Setup(sellItemDataRange[i].ExtractItemQuantity());
            }
        }
    }
}

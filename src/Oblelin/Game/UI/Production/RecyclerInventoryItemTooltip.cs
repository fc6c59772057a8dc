/*
 * Fills a tooltip for a warehouse item shown in the recycler. Name, description and rarity styling
 * come first. If the item can be recycled, one of three recycle panels is shown, with a matching
 * title and the recipe's production points, and the sell price comes last. The recycle route is
 * checked in fixed order — disassembly, then energy, then salvage — so an item with several
 * configs shows only the first one found. All three panels are hidden before the choice, so a
 * reused tooltip does not keep a panel from an earlier item.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Production
{
    public class RecyclerInventoryItemTooltip : UIWidget, ISetupable<ItemQuantity>
    {
        [SerializeField]
        private TMP_Text m_itemTitleTMP;
        [SerializeField]
        private TMP_Text m_itemInfoTMP;
        [SerializeField]
        private TMP_Text m_itemRarityText;
        [SerializeField]
        private Image m_itemRarityBackImage;

        [SerializeField]
        private GameObject m_sellInfoGroup;
        [SerializeField]
        private TMP_Text m_sellPriceText;

        [SerializeField]
        private GameObject m_recycleInfoGroup;

        [SerializeField]
        private LocalizationParamsManager m_produceEnergyLocParam;
        [SerializeField]
        private Localize m_recycleTitleLoc;
        [SerializeField]
        private TMP_Text m_productionPointNumberText;

        [Header("temp recycle text loc-string")]
        [SerializeField]
        private LocalizedString m_recycleDisassembleLocString;
        [SerializeField]
        private LocalizedString m_recycleSalvageLocString;
        [SerializeField]
        private LocalizedString m_recycleEnergyLocString;

        [SerializeField]
        private GameObject m_disassembleGroup;
        [SerializeField]
        private ListView m_disassembleListView;
        [SerializeField]
        private DataReceiver<ItemQuantity> m_disassembleListitemPrefab;

        [SerializeField]
        private GameObject m_salvageGroup;
        [SerializeField]
        private GameObject m_electricityGroup;

        public void Setup(ItemQuantity data)
        {
            var item = data.Config;

            SetupInputData(data);

            // When the item cannot be recycled, the whole recycle group is hidden and its inner
            // panels are not touched.
            var canRecycle = RecyclerHelper.CanItemBeRecycled(item.Id);

            m_recycleInfoGroup.SetActive(canRecycle);

            if (canRecycle)
            {
                ProductionConfig productionConfig = null;
                LocalizedString descriptionLoc = default;
                m_disassembleGroup.SetActive(false);
                m_salvageGroup.SetActive(false);
                m_electricityGroup.SetActive(false);
                if (RecyclerHelper.TryGetDisassembledConfig(item.Id, out productionConfig))
                {
                    descriptionLoc = m_recycleDisassembleLocString;
                    m_disassembleGroup.SetActive(true);
                    // items
                    m_disassembleListView.Clear();
                    // Shows one entry per required item of the disassembly config; the list was
                    // cleared just before, so entries from an earlier item don't remain.
                    foreach (var requiredItem in productionConfig.RequiredItems)
                    {
                        m_disassembleListView.Add(m_disassembleListitemPrefab, false).Setup(requiredItem);
                    }
                }
                else if (RecyclerHelper.TryGetEnergyRecycleConfig(item.Id, out productionConfig))
                {
                    descriptionLoc = m_recycleEnergyLocString;
                    // electricity panel
                    var energyOutput = 0;
                    // The energy value defaults to 0 when the config has no EnergyOutputComponent,
                    // and it is written into the VALUE parameter of the localized text.
                    if (productionConfig.TryGetComponentData<Game.Production.Recycling.EnergyOutputComponent>(out var energyOutputComp))
                    {
                        energyOutput = energyOutputComp.Value;
                    }
                    m_produceEnergyLocParam.SetParameterValue("VALUE", energyOutput.ToString(), true);
                    m_electricityGroup.SetActive(true);
                }
                else if (RecyclerHelper.TryGetSalvageConfig(item.Id, out productionConfig))
                {
                    descriptionLoc = m_recycleSalvageLocString;
                    // salvaging
                    m_salvageGroup.SetActive(true);
                }
                m_recycleTitleLoc.SetLocalizedString(descriptionLoc);
                m_productionPointNumberText.text = productionConfig.RequiredProduction.ToString();
            }

            // Sell info does not depend on recycling: items flagged not for sale hide the group
            // and get an empty price text.
            m_sellInfoGroup.SetActive(!item.IsNotForSale);
            m_sellPriceText.text = (item.IsNotForSale) ? string.Empty : item.Cost.ToString();
        }

        /// <summary>
        /// Being virtual, this can be overridden, and Setup calls it through any override. For
        /// ItemQuantity.Empty, only the title and description are blanked, and the method returns
        /// before reading Config.
        /// </summary>
        public virtual void SetupInputData(ItemQuantity itemQuantity)
        {
            if (itemQuantity == ItemQuantity.Empty)
            {
                m_itemTitleTMP.text = string.Empty;
                m_itemInfoTMP.text = string.Empty;
                return;
            }
            var itemData = itemQuantity.Config;
            m_itemTitleTMP.text = itemData.ItemName;
            m_itemInfoTMP.text = itemData.ItemDescription;
            // The rarity label, label colour and backing colour all come from GlobalUIConfig,
            // keyed by the same rarity.
            m_itemRarityText.text = GlobalUIConfig.Instance.GetItemRarityNameLocString(itemData.Rarity).ToString();
            m_itemRarityText.color = GlobalUIConfig.Instance.GetItemRarityTextColor(itemData.Rarity);
            m_itemRarityBackImage.color = GlobalUIConfig.Instance.GetItemRarityGlowColor(itemData.Rarity);
        }
    }
}

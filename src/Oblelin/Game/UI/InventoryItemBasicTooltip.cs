/*
 * Tooltip body for an item quantity: it fills the name, description, level and rarity views from
 * the item's config. Rarity wording and colour come from the shared GlobalUIConfig asset. The
 * level group is shown only for equipment.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class InventoryItemBasicTooltip : DataWidget<ItemQuantity>
    {
        [SerializeField] ItemNameView m_itemName;
        [SerializeField] TextTarget m_itemDescText;
        [SerializeField] ItemRarityView m_itemRarityView;
        [SerializeField] TextTarget m_itemRarityText;
        [SerializeField] ItemLevelView m_itemLevel;
        [SerializeField] GameObject m_levelGroup;
        /// <summary>
        /// Nothing is released, because every view is fully overwritten on the next OnDataSet.
        /// </summary>
        protected override void OnDataRelease(ItemQuantity data)
        {
        }

        /// <summary>
        /// Reads the config through Data and passes the same item as data to the child views, so
        /// Data must already be assigned when this runs.
        /// </summary>
        protected override void OnDataSet(ItemQuantity data)
        {
            var itemConfig = Data.Config;
            var generalInfo = itemConfig.ItemGeneralInfo;
            m_itemName.Setup(data);
            m_itemDescText.Set(generalInfo.Description);
            m_itemLevel.Setup(data);
            m_itemRarityView.Setup(data);
            m_itemRarityText.Set(SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityNameLocString(itemConfig.Rarity));
            m_itemRarityText.SetColor(SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityTextColor(itemConfig.Rarity));
            // Hides the whole level row for anything that is not equipment, including the level
            // view set up above.
            m_levelGroup.SetActive(Data.IsEquipment);
        }
    }
}

/*
 * Fills the tooltip for a cantina menu recipe from a tuple holding a config, a building entity and
 * a production type. It shows the localized name and description, one cost row per ingredient, and
 * the required production points at that building. It also shows cantina stock against the
 * preferred quantity, a helper-computed maximum amount from warehouse stock, and the
 * mastery-adjusted sell price. Two flag states go through the dispatcher: one when an ingredient
 * is missing from the warehouse, and one when the preference is met.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using Oblelin.Game.UI.Production;
using Game.Character.Scripts.Mastery;
using I2.Loc;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CantinaMenuItemTooltip : UIWidget, IUICustomEventProvider, ISetupable<(ProductionConfig, Entity, ProductionProcessStatusUI.ProductionType)>
    {
        [Serializable] public enum TooltipExtraState
        {
            ItemInsufficient = 1 << 19,
            /// <summary>
            /// A bit distinct from ItemInsufficient, so the two states can be set independently.
            /// </summary>
            RequiredFullfilled = 1 << 20,
        }


        private static readonly Type _additionalEventType = typeof(TooltipExtraState);
        
        public Type AdditionalEvents => _additionalEventType;
        
        [Header("item basic info")] 
        [SerializeField] private Localize m_productionName;
        [SerializeField] private Localize m_productionDesc;

        [Header("recipe")] 
        [SerializeField] private ListView m_recipeList;
        [SerializeField] private ItemCostUI m_costItemPrefab;
        [SerializeField] private TMP_Text m_requirePointText;
        [SerializeField] private TMP_Text m_requirementText;
        [SerializeField] private TMP_Text m_maxAmountText;
        [SerializeField] private TMP_Text m_sellPriceText;
        
        private ProductionDataPack m_productionData;
        
        public void Setup((ProductionConfig, Entity, ProductionProcessStatusUI.ProductionType) data)
        {
            ProductionConfig config = data.Item1;

            if (config.HasResultItems)
            {
                var first = config.FirstResultItem;
                var itemConfig = first.Config;
                m_productionName.SetLocalizedString(itemConfig.ItemGeneralInfo.Name);
                m_productionDesc.SetLocalizedString(itemConfig.ItemGeneralInfo.Description);
            }

            m_recipeList.Clear();
            var requiredItems = config.RequiredItems;
            var anyItemNotExist = false;
            var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            // ItemInsufficient ends true if any ingredient fails Has against the warehouse; with
            // no ingredients it stays false.
            foreach (var itemQuantity in requiredItems)
            {
                m_recipeList.Add(m_costItemPrefab).Setup(itemQuantity);
                anyItemNotExist |= !warehouse.Has(itemQuantity);
            }
            m_dispatcher.Dispatch(TooltipExtraState.ItemInsufficient, anyItemNotExist);

            var requireProduction = ProductionHelper.GetRequiredProduction(config, data.Item2);
            m_requirePointText.text = requireProduction.ToString();
            // Both counts key on the first result item: the stock now in the cantina and the
            // preferred quantity. For example, 2 stored against a preference of 3 prints "2 / 3".
            int avaliableAmount = InventorySystem.Instance.GetStorage(StorageType.Cantina).GetQuantity(config.FirstResultItem.ItemID.IfItemConfigIdMatch());
            int requiredAmount = CreateProductionHelper.GetPreferenceProductQuantity(config.FirstResultItem.Config);
            m_requirementText.text = $"{avaliableAmount} / {requiredAmount}";
            // The helper's result for this recipe against the warehouse storage, printed with a
            // plus sign in brackets; for example, 4 prints "(+4)".
            int maxAmount = CreateProductionHelper.GeMaxAvailableProductQuantity(config, InventorySystem.Instance.GetStorage(StorageType.Warehouse));
            m_maxAmountText.text = "(+" + maxAmount.ToString() + ")";
            SetSellPrice(data.Item1, data.Item2);
            // Met when nothing is preferred (a required amount of 0) or when stock reaches the
            // preference. For example, 2 stored against 3 gives false, and 3 against 3 gives true.
            m_dispatcher.Dispatch(TooltipExtraState.RequiredFullfilled, requiredAmount == 0 || requiredAmount <= avaliableAmount);
        }

        private void SetSellPrice(ProductionConfig config, Entity building)
        {
            int basePrice = config.FirstResultItem.Config.Cost;
            // The (int) cast drops any fractional part of the adjusted price.
            int price = (int)NonCombatMasteryHelper.ModifyServicePrice(GameData.Instance.PlayerEntity, building, basePrice); // Modify price according to player's mastery.
            m_sellPriceText.text =  price.ToString();
        }
    }
}

/*
 * Fills the tooltip for one cantina fridge entry from a CantinaFridgeData. It shows the result
 * item's localized name and description, one cost row per recipe ingredient set against warehouse
 * stock, the production points the recipe needs at the parent building, and the mastery-adjusted
 * sell price. Setup is the entry point, and SetSellPrice runs as its last step. An ingredient
 * shortage is not written as text; it is sent through the dispatcher as the ItemInsufficient
 * state, whose enum type AdditionalEvents exposes.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CantinaFridgeItemTooltip : UIWidget, IUICustomEventProvider, ISetupable<CantinaFridgeData>
    {
        [Serializable] public enum TooltipExtraState
        {
            ItemInsufficient = 1 << 19,
        }


        private static readonly Type _additionalEventType = typeof(TooltipExtraState);
        
        public Type AdditionalEvents => _additionalEventType;
        
        [Header("item basic info")] 
        [SerializeField] private Localize m_productionName;
        [SerializeField] private Localize m_productionDesc;

        [Header("recipe")] 
        [SerializeField] private ListView m_recipeList;
        [SerializeField] private ItemCostUI m_costItemPrefab;
        [SerializeField] private TextTarget m_requirePointText;
        [SerializeField] private TextTarget m_sellPriceText;
        
        private ProductionDataPack m_productionData;
        
        public void Setup(CantinaFridgeData data)
        {
            ProductionConfig config = data.ProductionConfig;
            // Both the production-point requirement and the sell price are computed for this
            // building entity rather than for the recipe alone.
            Entity building = data.DataProvider.ParentBuildingEntity;

            if (config.HasResultItems)
            {
                var first = config.FirstResultItem;
                var itemConfig = first.Config;
                m_productionName.SetLocalizedString(itemConfig.ItemGeneralInfo.Name);
                m_productionDesc.SetLocalizedString(itemConfig.ItemGeneralInfo.Description);
            }

            // Clearing first stops rows from an earlier Setup call from piling up when the tooltip
            // is reused.
            m_recipeList.Clear();
            var requiredItems = config.RequiredItems;
            var anyItemNotExist = false;
            var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            foreach (var itemQuantity in requiredItems)
            {
                // Each row gets the required count and the current warehouse count. For example, a
                // recipe wanting 3 of an item with 1 stored shows both numbers, Has then fails,
                // and the flag is set.
                m_recipeList.Add(m_costItemPrefab).Setup(itemQuantity.Config, itemQuantity.Quantity, warehouse.GetQuantity(itemQuantity.ItemID));
                anyItemNotExist |= !warehouse.Has(itemQuantity);
            }

            // Sent once after the loop, so the state covers all ingredients together; an empty
            // recipe leaves it false.
            m_dispatcher.Dispatch(TooltipExtraState.ItemInsufficient, anyItemNotExist);

            var requireProduction = ProductionHelper.GetRequiredProduction(config, building);
            m_requirePointText.Set(requireProduction);
            SetSellPrice(config, building);
        }

        private void SetSellPrice(ProductionConfig config, Entity building)
        {
            // This reads FirstResultItem only when HasResultItems is set, like the name and
            // description above.
            if (!config.HasResultItems)
                return;
            int basePrice = config.FirstResultItem.Config.Cost;
            int price = (int)NonCombatMasteryHelper.ModifyServicePrice(GameData.Instance.PlayerEntity, building, basePrice); // Modify price according to player's mastery.
            m_sellPriceText.Set(price);
        }

    }
}

/*
 * Wraps an inventory item cell for the recycler. SetRecyclable toggles both the cell's
 * interactivity and its tooltip. While the cell is enabled, the tooltip is bound to build a
 * RecyclerInventoryItemTooltip from the cell's current item and to refresh whenever the cell's
 * data changes.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI.Production
{
    public class RecyclerInventoryItemUI : MonoBehaviour
    {
        [SerializeField]
        private InventoryItemUI m_inventoryItemUI;

        [SerializeField]
        private TooltipElement m_itemTooltipElement;

        public InventoryItemUI InnerInventoryItemUI => m_inventoryItemUI;

        public void SetRecyclable(bool value)
        {
            m_inventoryItemUI.SetInteractable(value);
            m_itemTooltipElement.enabled = value;
        }

        /// <summary>
        /// Hides the tooltip at once for an empty or invalid cell instead of filling it; objects
        /// without a RecyclerInventoryItemTooltip are left untouched.
        /// </summary>
        private void SetupRecyclerInventoryItemTooltip(GameObject gameObject)
        {
            var tooltipElement = gameObject.GetComponent<RecyclerInventoryItemTooltip>();
            if (tooltipElement != null)
            {
                var itemQuantity = m_inventoryItemUI.Data.QuantityData;
                if (itemQuantity.IsEmptyOrInvalid())
                {
                    tooltipElement.HideInstant();
                    return;
                }
                tooltipElement.Setup(itemQuantity);
            }
        }

        private void OnEnable()
        {
            m_itemTooltipElement.SetBinder(SetupRecyclerInventoryItemTooltip);

            m_inventoryItemUI.RegisterDataChange(m_itemTooltipElement.OnDataSourceRefresh);
        }

        /// <summary>
        /// Undoes both OnEnable registrations, so a disabled cell neither binds nor refreshes the
        /// tooltip.
        /// </summary>
        private void OnDisable()
        {
            m_itemTooltipElement.SetBinder(null);

            m_inventoryItemUI.ReleaseDataChange(m_itemTooltipElement.OnDataSourceRefresh);
        }
    }
}

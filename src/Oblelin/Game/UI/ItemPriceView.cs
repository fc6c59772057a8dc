/*
 * Shows the total price of an item stack as its unit cost times its quantity.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemPriceView : ViewUI<ItemQuantity>
    {
        [SerializeField] TextTarget m_priceText = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // Example: a Cost of 15 and a Quantity of 3 show 45.
            m_priceText.Set(Data.Config.Cost * Data.Quantity);
        }
    }
}

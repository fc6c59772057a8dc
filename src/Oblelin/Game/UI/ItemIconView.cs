/*
 * Shows the icon sprite from an item's config on an image.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ItemIconView : ViewUI<ItemQuantity>
    {
        [SerializeField] Image m_icon = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // Without a config, the image keeps whatever sprite it already had.
            if (Data.Config != null)
            {
                m_icon.sprite = Data.Config.ItemIcon;
            }
        }
    }
}

/*
 * Writes the description text from an item's config into a text target.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemDescriptionView : ViewUI<ItemQuantity>
    {
        [SerializeField] TextTarget m_textTarget = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // Only the config is read here; the quantity plays no part.
            m_textTarget.Set(Data.Config.ItemDescription);
        }
    }
}

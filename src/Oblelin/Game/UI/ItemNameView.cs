/*
 * Writes the name from the general info of an item's config into a text target.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

#pragma warning disable 0649

namespace Oblelin.Game.UI
{
    public class ItemNameView : ViewUI<ItemQuantity>
    {
        [SerializeField] TextTarget m_textTarget = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // The name comes from Config.ItemGeneralInfo, not from the quantity data itself.
            m_textTarget.Set(Data.Config.ItemGeneralInfo.Name);
        }
    }
}

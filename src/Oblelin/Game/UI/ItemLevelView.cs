/*
 * Writes an item's level into a text target, but only for equipment items.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemLevelView : ViewUI<ItemQuantity>
    {
        [SerializeField] TextTarget m_levelText = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // For items that are not equipment, the text is not touched.
            if (Data.IsEquipment)
            {
                m_levelText.Set(Data.Level);
            }
        }
    }
}

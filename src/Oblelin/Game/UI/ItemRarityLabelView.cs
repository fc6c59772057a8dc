/*
 * Shows the localized name of an item's rarity, looked up by rarity in the global UI config
 * singleton; nothing else about the item is read.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemRarityLabelView : ViewUI<ItemQuantity>
    {
        [SerializeField] TextTarget m_rarityText = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_rarityText.Set(SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityNameLocString(Data.Rarity));
        }
    }
}

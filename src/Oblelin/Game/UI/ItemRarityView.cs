/*
 * Tints an image with the glow color that the global UI config gives for an item's rarity. Only
 * the image color changes; its sprite stays as it was set.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ItemRarityView : ViewUI<ItemQuantity>
    {
        [SerializeField] Image m_rarityIcon = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_rarityIcon.color = SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityGlowColor(Data.Rarity);
        }
    }
}

/*
 * Tooltip for a loot drop. It shows the drop's name and description, and then either the single
 * possible item or a generic loot look.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class LootItemTooltip : ViewWidget<LootDrop>
    {
        [SerializeField]
        private TextTarget m_title = default;
        [SerializeField]
        private TextTarget m_description = default;

        [SerializeField]
        private ItemViewDispatcher m_itemView = null;


        [SerializeField]
        private Image m_icon;

        [SerializeField]
        private Image m_rarityIcon;

        [SerializeField]
        private Graphic m_questionMark;

        [SerializeField]
        private Sprite m_lootIcon;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_title.Set(Data.LootDropName);
            m_description.Set(Data.LootDropDescription);
            IReadOnlyList<ItemChance> itemChances = Data.ItemChance;
            // Exactly one chance shows that item. Zero or several chances fall to the else branch,
            // which tints the rarity icon with the Common glow color and uses the generic loot
            // sprite.
            if (itemChances.Count == 1)
            {
                ItemChance itemChance = itemChances[0];
                m_itemView.Setup(itemChance.Item);
            }
            else
            {
                m_rarityIcon.color = SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityGlowColor(ItemRarity.Common);
                m_icon.sprite = m_lootIcon;
            }
        }
    }
}

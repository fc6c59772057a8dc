/*
 * Shows a loot drop either as its one possible item or as a generic loot icon, and feeds the drop
 * to a tooltip. A drop with exactly one item chance hands that item to the item view. A drop with
 * zero or several chances shows the loot sprite with the common rarity color and no amount. The
 * tooltip binder is attached while the view is enabled and detached when it is disabled.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class LootDropItemView : ViewUI<LootDrop>
    {
        [SerializeField] private ItemViewDispatcher m_itemView = null;
        [SerializeField] TooltipElement m_lootTooltip = null;
        [SerializeField] Image m_icon = null;
        [SerializeField] Image m_rarityIcon = null;
        [SerializeField] Graphic m_questionMark = null;

        [SerializeField] TextTarget m_amountText = default;
        [SerializeField] Sprite m_lootIcon = null;

        public LocalizedString LootDropName => Data.LootDropName;
        public LocalizedString LootDropDescription => Data.LootDropDescription;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            var itemChanceCollection = Data.ItemChance;
            if (itemChanceCollection.Count == 1)
            {
                var itemChances = itemChanceCollection[0];
                m_itemView.Setup(itemChances.Item);
            }
            else
            {
                m_rarityIcon.color = Engine.SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityGlowColor(ItemRarity.Common);
                m_icon.sprite = m_lootIcon;
                // The amount text is emptied so that no earlier count stays visible.
                m_amountText.Set(string.Empty);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_lootTooltip.SetBinder(SetupTooltipObject);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_lootTooltip.SetBinder(null);
        }

        void SetupTooltipObject(GameObject tooltipObject)
        {
            // While there is no data yet, the tooltip object is left as it is.
            if (Data != null)
            {
                tooltipObject.ISetup(Data);
            }
        }
    }
}

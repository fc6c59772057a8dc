/*
 * Sets a handbook entry's icon sprite according to the type of config it holds.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class HandbookItemIconView : ViewUI<HandbookItemData>
    {
        [SerializeField] private bool m_useHighlightIcon;
        [SerializeField] private Image m_icon;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // A corporation uses its highlight logo only when m_useHighlightIcon is on and a
            // highlight sprite is assigned, and the normal logo otherwise. Unmatched types,
            // including tutorials, keep the current sprite rather than clearing it.
            m_icon.sprite = Data.ItemData switch
            {
                CorporationConfig config =>
                    m_useHighlightIcon && config.CorpInfo.CorporationLogoHighlight 
                        ? config.CorpInfo.CorporationLogoHighlight
                        : config.CorpInfo.CorporationLogo,
                Character.CharacterEntityConfig config => config.Icon,
                EquipmentItemConfig config => config.ItemIcon,
                ItemConfig config => config.ItemIcon,
                _ => m_icon.sprite,
            };
        }
    }
}

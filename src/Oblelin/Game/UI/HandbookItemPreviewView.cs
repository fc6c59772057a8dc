/*
 * Sets the preview sprite for a handbook entry according to its config type and entry type.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class HandbookItemPreviewView : ViewUI<HandbookItemData>
    {
        [SerializeField] private Image m_icon;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // The guarded character arm must come before the plain one, or it could never match.
            // Only entries typed Character show the full render; other character entries fall back
            // to the icon, and unmatched types keep the current sprite.
            m_icon.sprite = Data.ItemData switch
            {
                CorporationConfig config => config.CorpInfo.CorporationLogo,
                Character.CharacterEntityConfig config when Data.TypeEnum == HandbookTypeEnum.Character => config.CharacterRender,
                Character.CharacterEntityConfig config => config.Icon,
                EquipmentItemConfig config => config.ItemIcon,
                ItemConfig config => config.ItemIcon,
                _ => m_icon.sprite,
            };
        }
    }
}

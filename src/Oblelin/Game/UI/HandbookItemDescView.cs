/*
 * Picks the localized description for whatever config a handbook entry holds and writes it to the
 * text target.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Localization;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class HandbookItemDescView : ViewUI<HandbookItemData>
    {
        [SerializeField] private TextTarget m_textTarget;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Arms are tried top to bottom, so EquipmentItemConfig is matched before the
            // ItemConfig arm. A tutorial with no pages, or any other type, yields a default
            // LocalizedString, which is still passed to the text target.
            LocalizedString value = Data.ItemData switch
            {
                CorporationConfig config => config.CorpInfo.CorporationDescription,
                Character.CharacterEntityConfig config => config.Desc,
                EquipmentItemConfig config => config.ItemGeneralInfo.Description,
                ItemConfig config => config.ItemGeneralInfo.Description,
                global::Game.Tutorials.TutorialConfig config when config.TutorialPageData.Length > 0 => config.TutorialPageData[0].Description,   // We'll only use the first page's description when user click on `Tutorial` tag on handbook
                _ => default
            };
            m_textTarget.Set(value);
        }
    }
}

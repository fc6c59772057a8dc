/*
 * Writes the localized name of a handbook entry's config to the text target, trying config types
 * in the same order as the description view.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class HandbookItemNameView : ViewUI<HandbookItemData>
    {
        [SerializeField] private TextTarget m_textTarget;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // A tutorial with no pages, and any unmatched type, falls through to a default
            // LocalizedString. That default is still written to the target.
            LocalizedString value = Data.ItemData switch
            {
                CorporationConfig config => config.CorpInfo.CorporationName,
                Character.CharacterEntityConfig config => config.Name,
                EquipmentItemConfig config => config.ItemGeneralInfo.Name,
                ItemConfig config => config.ItemGeneralInfo.Name,
                global::Game.Tutorials.TutorialConfig config when config.TutorialPageData.Length > 0 => config.TutorialPageData[0].Title, // We'll only use the first page's title when user click on `Tutorial` tag on handbook 
                _ => default
            };
            m_textTarget.Set(value);
        }
    }
}

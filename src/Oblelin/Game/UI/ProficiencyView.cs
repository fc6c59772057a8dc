/*
 * Binds a localize component to a proficiency's localization key, so the component resolves and
 * shows the translated text itself.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using Oblelin.Game.Localization;

namespace Oblelin.Game.UI
{
    public class ProficiencyView : ViewUI<ProficiencyType>
    {
        [SerializeField] private I2.Loc.Localize m_text;
        
        protected override void Refresh(IAnimationProcess process, bool instant, 
            System.Threading.CancellationToken cancellationToken)
        {
            m_text.SetTerm(Data.ToLocalizationKey());
        }
    }
}

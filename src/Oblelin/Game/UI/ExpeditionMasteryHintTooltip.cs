/*
 * Widget that shows a single text, given either as a plain string or as a
 * LocalizationStringParmPack. Both Setup overloads write into the same TextTarget, so whichever
 * runs last is what is displayed.
 */
using UnityEngine;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;

namespace Oblelin.Game.UI
{
    public class ExpeditionMasteryHintTooltip : UIWidget,
                                            ISetupable<string>,
                                            IGenericSetupable,
                                            ISetupable<LocalizationStringParmPack>
    {
        [SerializeField] TextTarget m_target;

        public void Setup(string text)
        {
            m_target.Set(text);
        }

        public void Setup(LocalizationStringParmPack pack)
        {
            m_target.Set(pack);
        }
    }
}

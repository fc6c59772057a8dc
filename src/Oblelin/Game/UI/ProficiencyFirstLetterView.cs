/*
 * Splits a proficiency's translated name across two text fields, putting the first character in
 * one and the rest in the other. For example, a translation of "Combat" gives "C" and "ombat".
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ProficiencyFirstLetterView : ViewUI<ProficiencyType>
    {
        [SerializeField] private TMP_Text m_firstLetter;
        [SerializeField] private TMP_Text m_remaining;
        [SerializeField] private bool m_remainingTextNeeded;
        protected override void Refresh(IAnimationProcess process, bool instant,
            System.Threading.CancellationToken cancellationToken)
        {
            // When no translation is found, the placeholder "NULL" is split across the two fields.
            if (LocalizationManager.TryGetTranslation(Data.ToLocalizationKey(), out string value))
            {
                // Show first letter of translated name
                m_firstLetter.text = value.Substring(0, 1);
                
                // Show remaining of translated name
                if (LocalizationManager.CurrentLanguageCode is "zh-CN" or "zh-TW")
                // Chinese && Taiwan 華文(中國大陸)/華文(台灣)
                {
                    // Remaining letter for Chinese & Taiwan
                    m_remaining.text = value.Substring(1, value.Length - 1);
                    // Chinese locales always show the remainder and return here, whatever
                    // m_remainingTextNeeded is set to.
                    return;
                }

                // For every other language the remainder is shown only when this flag is set;
                // otherwise it is cleared.
                if (m_remainingTextNeeded)
                {
                    m_remaining.text = value.Substring(1, value.Length - 1);
                }
                else
                {
                    m_remaining.text = "";
                }
            }
            else
            {
                m_firstLetter.text = "N";
                m_remaining.text = "ULL";
            }
        }
    }
}

/*
 * Shows a basic attribute value, with a second text for a comparison value that the single-value
 * Setup blanks.
 */
using UnityEngine;
using Oblelin.Engine.UI;

namespace Oblelin.Game.Character.UI
{
    public class CharacterBasicAttributeUI : AttributeUIBase
    {
        [SerializeField] private TextTarget m_valueTMP = default;
        [SerializeField] private TextTarget m_compareValueTMP = default;

        public override void Setup(float value)
        {
            m_valueTMP.Set(value);
            // Blanked so a comparison value from an earlier call does not stay on screen.
            m_compareValueTMP.Set(string.Empty);
        }

        public void Setup(float value, float compareValue)
        {
            m_valueTMP.Set(value);
            m_compareValueTMP.Set(compareValue);
        }
    }
}

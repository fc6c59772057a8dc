/*
 * Shows one attribute as an icon and a whole-number value. The icon is either looked up by
 * attribute from the global UI config or passed in directly.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.UI;
using Oblelin.Engine;

namespace Oblelin.Game.Visitor.UI
{
    public class TempSimpleNPCAttributeElementUI : MonoBehaviour
    {
        [SerializeField]
        private Image m_attributeIcon;
        [SerializeField]
        private TMP_Text m_attributeValueText;

        public void Setup(CharacterAttribute characterAttribute, float attributeValue)
        {
            m_attributeIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetBaseAttributeIcon(characterAttribute);
            // The int cast truncates toward zero, so 3.9 shows as 3 and -2.7 as -2.
            m_attributeValueText.text = ((int)attributeValue).ToString();
        }

        public void Setup(Sprite attributeIcon, float attributeValue)
        {
            m_attributeIcon.sprite = attributeIcon;
            m_attributeValueText.text = ((int)attributeValue).ToString();
        }
    }
}

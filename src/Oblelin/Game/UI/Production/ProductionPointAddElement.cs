/*
 * Shows one source of production points as a row with its amount, a localized source name and a
 * type icon, all set at once without animation.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Production
{
    public class ProductionPointAddElement : MonoBehaviour
    {
        [SerializeField]
        private TextTarget m_pointSourceText;

        [SerializeField]
        private IntegerTextTarget m_pointNumberText;

        [SerializeField]
        private Image m_pointTypeIcon;
        
        public void Setup(int point, Sprite icon, I2.Loc.LocalizedString typeLoc)
        {
            m_pointNumberText.SetInstant(point);
            m_pointSourceText.Set(typeLoc);
            m_pointTypeIcon.sprite = icon;
        }
    }
}

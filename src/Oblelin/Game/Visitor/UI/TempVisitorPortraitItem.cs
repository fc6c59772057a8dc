/*
 * Shows a portrait for either a visitor or a merchant ship. Each Setup overload records which kind
 * it was given, fills the icons, and registers SetupTooltip as the tooltip binder. SetupTooltip
 * later gives the tooltip the matching data pack.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.UI;
using Oblelin.Engine;
using UnityEngine.Events;

namespace Oblelin.Game.Visitor.UI
{
    public class TempVisitorPortraitItem : MonoBehaviour
    {
        [SerializeField]
        private Image m_visitorIcon;
        [SerializeField]
        private Image m_archetypeIcon;
        [SerializeField]
        private LocalizationParamsManager m_visitorLevelTextParms;
        [SerializeField]
        private TooltipElement m_tooltipElement;
        public VisitorDataPack VisitorData { get; private set; }
        public MerchantDataPack MerchantData { get; private set; }
        public bool IsMerchantShip { get; private set; }

        public void Setup(VisitorDataPack visitorData)
        {
            // Visitors also show their level through the VALUE parameter and an archetype icon;
            // merchants hide that icon.
            IsMerchantShip = false;
            VisitorData = visitorData;
            m_visitorIcon.sprite = visitorData.PortraitIcon;
            m_visitorLevelTextParms.SetParameterValue("VALUE", visitorData.Level.ToString(), true);
            m_tooltipElement.SetBinder(SetupTooltip);
            m_archetypeIcon.enabled = true;
            m_archetypeIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.
            Instance.GetBaseAttributeIcon(visitorData.Archetype);
        }

        public void Setup(MerchantDataPack merchantData)
        {
            IsMerchantShip = true;
            // Only the flag and the merchant data change, so a VisitorData from an earlier Setup
            // stays in place. IsMerchantShip decides which one the tooltip gets.
            MerchantData = merchantData;
            m_visitorIcon.sprite = merchantData.PortraitIcon;
            m_tooltipElement.SetBinder(SetupTooltip);
            m_archetypeIcon.enabled = false;
        }

        public void SetupTooltip(GameObject tooltipObject)
        {
            if (IsMerchantShip)
            {
                tooltipObject.ISetup(MerchantData);
            }
            else
            {
                tooltipObject.ISetup(VisitorData);
            }
        }
    }
}

/*
 * A tooltip for one occupied bed. OnDataSet fills in the bed number, tenant name and level,
 * remaining stay, and rarity from the BedInfo that TenantUI builds when the tooltip is bound.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class TenantTooltip : DataWidget<TenantUI.BedInfo>
    {
#pragma warning disable CS0649

        [SerializeField]
        private IntegerTextTarget m_bedTitleNumberParam = default;

        [SerializeField]
        private TextTarget m_tenantNameText = default;

        [SerializeField]
        private IntegerTextTarget m_tenantLevelNumberText = default;

        [SerializeField]
        private GameObject m_departureGroup = default;

        [SerializeField]
        private IntegerTextTarget m_tenantLeftDaysNumberText = default;

        [SerializeField]
        private Image m_rarityIcon = default;

        [SerializeField]
        private TextTarget m_rarityText = default;

#pragma warning restore CS0649

        protected override void OnDataSet(TenantUI.BedInfo data)
        {
            m_bedTitleNumberParam.SetInstant(data.BedNumber);
            var tenantData = data.TenantData;

            m_tenantNameText.Set(tenantData.Name);
            m_tenantLevelNumberText.SetInstant(tenantData.Level);

            // A StayDays value of -1 hides the departure group, while 3 shows it with 3 days. The
            // count is written either way.
            m_departureGroup.SetActive(tenantData.StayDays > -1);
            m_tenantLeftDaysNumberText.SetInstant(tenantData.StayDays);

            // Rarity is read from the tenant entity's VisitorRarityComponent and cast to
            // ItemRarity to pick both the glow colour and the localized name.
            var rarity = (ItemRarity)ECS.Get<VisitorRarityComponent>(data.TenantEntity).Value;
            m_rarityIcon.color = SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityGlowColor(rarity);
            m_rarityText.Set(SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemRarityNameLocString(rarity));
        }

        /// <summary>
        /// Nothing is bound in OnDataSet, so there is nothing to release.
        /// </summary>
        protected override void OnDataRelease(TenantUI.BedInfo data)
        {
        }

    }
}

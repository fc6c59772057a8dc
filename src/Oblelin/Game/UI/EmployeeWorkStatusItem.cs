/*
 * Fills one row with a building's icon and name, both read from the building entity's config, and
 * passes the added quality and happiness amounts to two localization parameter managers under the
 * AMOUNT key, so each localized line shows its own number.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using I2.Loc;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class EmployeeWorkStatusItem : UIWidget
    {
        [SerializeField] private Image m_buildingIcon;
        [SerializeField] private TextMeshProUGUI m_buildingName;
        [SerializeField] private LocalizationParamsManager m_addedQualityParam;
        [SerializeField] private LocalizationParamsManager m_addedHappinessParam;

        public void Setup(Entity buildingEntity, float addedQuality, int addedHappiness)
        {
            var info = buildingEntity.GetConfig<BuildingConfig>().GeneralInfo;
            m_buildingIcon.sprite = info.Icon;
            m_buildingName.text = info.Name;

            // The float is formatted with its default ToString, so a fractional value such as 1.5
            // shows with its decimals.
            m_addedQualityParam.SetParameterValue("AMOUNT", addedQuality.ToString());
            m_addedHappinessParam.SetParameterValue("AMOUNT", addedHappiness.ToString());
        }
    }
}

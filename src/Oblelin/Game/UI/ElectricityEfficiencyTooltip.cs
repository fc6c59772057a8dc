/*
 * Fills the electricity tooltip with the current zone's storage, production, consumption and
 * supply efficiency each time it is enabled.
 */
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Oblelin.Engine;
using I2.Loc;
using System;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ElectricityEfficiencyTooltip : MonoBehaviour
    {
        [SerializeField] private NumberTarget m_totalStorageCapacity;
        [SerializeField] private NumberTarget m_totalProduction;
        [SerializeField] private NumberTarget m_consumption;
        [SerializeField] private NumberTarget m_efficiency;

        [SerializeField] private LocalizationParamsManager m_warningTextParam;

        private const int LIFETIME_WARNING = 3;
        private void OnEnable()
        {
            ConfigId zoneID = ZoneManager.Instance.CurrentZone.Id;
            EnergySystemGroup existingSystem = ECS.GetExistingSystem<EnergySystemGroup>();
            float efficiency = existingSystem.GetZoneEnergySupplyRate(zoneID);
            EnergyOverview overview = existingSystem.GetOverview(zoneID);

            // With a negative balance, estimates how many balance periods the stored energy lasts,
            // rounded up. For example, 250 stored with a balance of -100 gives 2.5, shown as 3,
            // which is within the warning limit.
            if (overview.TotalBalance < 0)
            {
                int lifeTime = Mathf.CeilToInt((overview.StoredEnergy / (float)Math.Abs(overview.TotalBalance)));
                if (lifeTime <= LIFETIME_WARNING)
                {
                    m_warningTextParam.SetParameterValue("VALUE", $"{lifeTime}", true);
                }
            }

            m_totalStorageCapacity.Set(overview.StorageCapacity);
            m_totalProduction.Set(overview.TotalProduction);
            // Consumption is shown as negative whatever its sign, e.g. 40 and -40 both become -40.
            m_consumption.Set(Mathf.Abs(overview.Consumption) * -1);
            // The supply rate becomes a whole percentage, truncated: 0.756 shows 75.
            m_efficiency.Set((int)(efficiency * 100));

        }
    }
}

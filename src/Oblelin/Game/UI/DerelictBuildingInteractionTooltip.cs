/*
 * Fills a derelict building's tooltip with its target building's name and description. It then
 * rebuilds the cost list with one ItemCostUI row for each repair resource required.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Storage;
using UnityEngine;

namespace Oblelin.Game.UI {
    public class DerelictBuildingInteractionTooltip : UIWidget, ISetupable<DerelictBuildingConfig>, IGenericSetupable {
        [SerializeField] private TextTarget m_buildingNameText;
        [SerializeField] private TextTarget m_buildingDescText;
        [SerializeField] private ItemCostUI m_itemCostPrefab;
        [SerializeField] private ListView m_itemCostList;

        public void Setup(DerelictBuildingConfig data) {
            m_buildingNameText.Set(data.TargetBuildingConfig.GeneralInfo.Name);
            m_buildingDescText.Set(data.TargetBuildingConfig.GeneralInfo.Description);

            // Clearing first means a second Setup call, for another building, replaces the earlier
            // rows instead of appending to them.
            m_itemCostList.Clear();
            bool hasEnoughResource = false;

            IStorage inventory = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);

            foreach (var itemCost in data.RepairResourcesRequired) {
                m_itemCostList.Add<ItemCostUI>(m_itemCostPrefab).Setup(itemCost);
                hasEnoughResource = hasEnoughResource || !inventory.Has(itemCost);
            }
        }
    }
}

/*
 * Fills a building tooltip with three crafting-point figures: the building's default production
 * from its ECS component, the staff-generated production from GeneratedProductionSystem, and their
 * sum. Both values are read again on every Setup call.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.UI;
using TMPro;
using Unity.Entities;
using UnityEngine;

public class BuildingCraftingPointTooltip : UIWidget, ISetupable<Entity>
{
    [SerializeField] TMP_Text m_defaultCP;
    [SerializeField] TMP_Text m_staffCP;
    [SerializeField] TMP_Text m_totalCP;

    public void Setup(Entity buildingEntity)
    {
        int defaultCp = ECS.Get<ProductionBuildingComponent>(buildingEntity).DefaultProduction;
        int staffCp = ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(buildingEntity);
        m_defaultCP.text = defaultCp.ToString();
        m_staffCP.text = staffCp.ToString();
        m_totalCP.text = (defaultCp + staffCp).ToString();
    }
}

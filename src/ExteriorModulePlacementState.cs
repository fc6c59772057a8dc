/*
 * Base planning state for attaching an exterior module to a building. A selection event stores the
 * owning building and both configs, replaces the preview, and switches into this state. While in
 * it, a place click checks buildability and then range. A successful check deducts the cost from
 * the warehouse, creates the module entity from the preview, and may return to Normal. Back input
 * also returns to Normal, and leaving destroys the preview if it still exists.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;

public class ExteriorModulePlacementState : BasePlanningBaseState
{
    private ExteriorModuleConfig m_exteriorModuleConfig;

    private Entity m_buildingEntity;
    private BuildingConfig m_buildingConfig;

    public override void OnRegister()
    {
        base.OnRegister();

        // Subscribed at registration rather than on enter, so a selection is heard while another
        // planning state is active; SetExteriorModule then switches into this state itself.
        EventBus.AddListener<ExteriorModuleSelectData>(BuildingEvents.EXTERIOR_MODULE_SELECTED, SetExteriorModule);
    }

    public override void OnLeave()
    {
        base.OnLeave();

        if(ECS.EntityManager.Exists(m_previewEntity)) 
        {
            ECS.EntityManager.DestroyEntity(m_previewEntity);
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);

        if(m_mouse.IsMouseOnGrid)
        {
            m_exteriorModuleConfig.TryGetComponentData(out ObjectSizeComponent selectedBuildingObjectSize);

            // A rejected placement logs a warning and keeps the preview. Range is checked only
            // after CanBuild passes.
            if(InputManager.BasePlanning.PlaceBuilding.triggered)
            {
                if(!CanBuild())
                {
                    Debug.LogWarning("Can't build here");
                    return;
                }
                else if(!IsInRange())
                {
                    Debug.LogWarning("Module out of range!");
                    return;
                }
                else
                {
                    var cost = ECS.GetObject<TotalCostComponent>(m_previewEntity).Value;
                    var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
                    warehouse.Remove(cost);
                    Entity exteriorEntity = m_exteriorModuleConfig.CreateEntity();

                    var transform = ECS.Get<LocalToWorld>(m_previewEntity);
                    // The module entity gets the preview's world position and rotation plus its
                    // owning building. CreateConstructionFromPreview is then called with that
                    // entity and the config's VFX.
                    ECS.Add(exteriorEntity, new ExteriorModuleInitComponent()
                    { 
                        Position = transform.Position, 
                        Rotation = transform.Rotation, 
                        BelongToBuilding = m_buildingEntity 
                    });

                    CreateConstructionFromPreview(exteriorEntity, m_exteriorModuleConfig.BuildableObjectInfo.Vfx);

                    BuildableObjectInfo info = m_exteriorModuleConfig.BuildableObjectInfo;
                    // The state stays active for repeated placement unless the warehouse can no
                    // longer cover RequiredItems or a positive ConstructionLimit has been reached;
                    // a limit of 0 means no cap. The count is taken after this placement's
                    // entities are created. Example: with a limit of 3 and a count of 3, the state
                    // goes back to Normal.
                    if (!warehouse.Has(info.RequiredItems) ||
                        (info.ConstructionLimit > 0 && BasePlanningUtils.GetBuildableObjectNumByConfig(m_exteriorModuleConfig) >= info.ConstructionLimit))
                    {
                        EventBus.Dispatch<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
                    }
                }
            }
        }

        if(InputManager.BasePlanning.Back.triggered)
        {
            EventBus.Dispatch<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
            return;
        }
    }

    public void SetExteriorModule(ExteriorModuleSelectData data)
    {
        // Drops any previous preview before building one for the new module.
        DestroyPreview();
        this.m_buildingEntity = data.BelongToBuilding;
        this.m_buildingConfig = ECS.GetConfig<BuildingConfig>(m_buildingEntity);
        this.m_exteriorModuleConfig = data.Config;
        this.CreatePreview(m_exteriorModuleConfig, m_exteriorModuleConfig.BuildableObjectInfo);

        EventBus.Dispatch<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.ExteriorModulePlacement);
    }

    /// <summary>
    /// Straight-line distance between the Translation values, with the limit included. Example: a
    /// preview at (3,0,4) and a building at the origin are 5 apart, which passes when
    /// ExteriorRadiusLimit is 5 or more.
    /// </summary>
    private bool IsInRange()
    {
        var previewPosition = (Vector3)ECS.Get<Translation>(m_previewEntity).Value;
        var buildingPosition = (Vector3)ECS.Get<Translation>(m_buildingEntity).Value;
        return Vector3.Distance(previewPosition, buildingPosition) <= m_buildingConfig.ExteriorRadiusLimit;
    }
}

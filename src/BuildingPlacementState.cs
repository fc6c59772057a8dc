/*
 * Runs the base-planning state in which the player places a chosen building. A BUILDING_SELECTED
 * event, listened to between OnRegister and OnClear, calls SetBuilding. SetBuilding switches into
 * this state, replaces the preview entity and grid preview object, and shows the config's aura.
 * While the state is active, OnUpdate hides the previews and aura whenever the pointer is over UI.
 * Each PlaceBuilding input checks the spot, spawns the building from the preview's transform and
 * takes its cost from warehouse storage. OnLeave undoes OnEnter's input subscription, cursor state
 * and aura, and destroys the previews.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine.InputSystem;
using UnityEngine;
using Engine.GeneralECS.Runtime.Common;

using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Oblelin.Game.Storage;
using Oblelin.Game.Item;
using Oblelin.Engine.Database;


public class BuildingPlacementState : BasePlanningBaseState
{
    private BuildingConfig m_buildingConfig;
    private GridPreviewLogic m_gridPreview;

    public override void OnEnter()
    {
        base.OnEnter();
        // When building, it's fine to have foundation has biome affiliation
        m_terrainQuery = m_entityManager.CreateEntityQuery(ComponentType.ReadOnly<CurrentZoneComponent>(),
                                                           ComponentType.ReadOnly<MapSettingsComponent>()
                                                          );
        // Subscribed here and removed in OnLeave, so placement input is only handled while this
        // state is active.
        InputManager.BasePlanning.PlaceBuilding.performed += OnPlaceBuilding;
        
        MonoSingleton<CursorUI>.Instance.SetState(CursorUI.CursorState.BuildMode, true);
        PreviewAuraHelper.CreateShowPreviewAuraIfNotExist();
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        // Called every frame; it relies on SetBuilding having already created the grid preview.
        TogglePreview(OblelinInputModule.IsOverUIElement());
    }

    public override void OnLeave()
    {
        base.OnLeave();

        InputManager.BasePlanning.PlaceBuilding.performed -= OnPlaceBuilding;

        if (m_gridPreview != null)
        {
            GameObject.Destroy(m_gridPreview.gameObject);
        }
        
        // The placement-end event goes out before the preview entity is destroyed, so listeners
        // still see a live entity.
        if (ECS.EntityManager.Exists(m_previewEntity))
        {
            if (m_previewEntity != Entity.Null)
            {
                EventBus.Dispatch(BuildingEvents.BUILDING_PLACEMENT_END, m_previewEntity);
            }
            
            ECS.EntityManager.DestroyEntity(m_previewEntity);
        }
        
        MonoSingleton<CursorUI>.Instance.SetState(CursorUI.CursorState.BuildMode, false);
        PreviewAuraHelper.RemoveShowPreviewAura();
    }

    public override void OnRegister()
    {
        base.OnRegister();

        EventBus.AddListener<BuildingConfig>(BuildingEvents.BUILDING_SELECTED, SetBuilding);
    }

    public override void OnClear()
    {
        base.OnClear();
        EventBus.RemoveListener<BuildingConfig>(BuildingEvents.BUILDING_SELECTED, SetBuilding);
    }

    private void OnPlaceBuilding(InputAction.CallbackContext context)
    {
        // Clicks off the grid or over UI are ignored without feedback, whereas a failed CanBuild
        // plays the error sound on the grid preview object.
        if (!m_mouse.IsMouseOnGrid || OblelinInputModule.IsOverUIElement()) return;

        if (!CanBuild())
        {
            var basePlanningConfig = SingletonScriptableObject<BasePlanningConfig>.Instance;
            basePlanningConfig.BuildingErrorSound.Post(m_gridPreview.gameObject);
            Debug.LogWarning("Can't build here");
            return;
        }

        // The cost is read from the preview entity after the building is spawned, then removed
        // from warehouse storage in a single call.
        CreateBuilding();

        // assume the building can be created.
        var totalItemsRequired = ECS.GetObject<TotalCostComponent>(m_previewEntity).Value;

        var storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
        storage.Remove(totalItemsRequired);

        // Sends one ITEM_CONSUMED event per item type, carrying the full quantity removed for that
        // type.
        foreach (var (configId, quantity) in totalItemsRequired)
        {
            var itemQuantity = new ItemQuantity(configId, quantity);
            EventBus.Dispatch(BuildingEvents.ON_BUILDING_BUILT_ITEM_CONSUMED, itemQuantity);
        }
    }

    protected override void CreatePreview(PrefabEntityConfig config
        , BuildableObjectInfo info
        , bool requireFoundation
        , bool requireEntryTiles)
    {
        base.CreatePreview(config, info, requireFoundation, requireEntryTiles);
        
        // Dispatched after the base call so listeners receive the newly created preview entity.
        EventBus.Dispatch(BuildingEvents.BUILDING_PLACEMENT_START, m_previewEntity);
    }

    protected override void DestroyPreview()
    {
        // Dispatched before the base call, while m_previewEntity still refers to the old preview.
        EventBus.Dispatch(BuildingEvents.BUILDING_PLACEMENT_END, m_previewEntity);
        
        base.DestroyPreview();
    }

    public void SetBuilding(BuildingConfig buildingConfig)
    {
        // Switches state first, then replaces any existing preview and grid preview with ones for
        // the new config. The old grid preview object is destroyed, so only one exists at a time.
        EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.BuildingPlacement);

        m_buildingConfig = buildingConfig;
        DestroyPreview();
        CreatePreview(m_buildingConfig, m_buildingConfig.BuildableObjectInfo
            , m_buildingConfig.RequireFoundation
            , m_buildingConfig.RequireEntryTiles);
        
        if (m_gridPreview != null)
        {
            GameObject.Destroy(m_gridPreview.gameObject);
        }

        m_gridPreview =
            GameObject.Instantiate(SingletonScriptableObject<BasePlanningConfig>.Instance.GridPreview);

        ShowPreviewAura(m_buildingConfig);
        AddAuraMasks(m_buildingConfig);
    }

    private void CreateBuilding()
    {
        var basePlanningConfig = SingletonScriptableObject<BasePlanningConfig>.Instance;
        basePlanningConfig.BuildingPlaceSound.Post(m_gridPreview.gameObject);
        
        // Position and rotation are copied from the preview's LocalToWorld into both init
        // components, so the building appears where the preview stood, with placement animation
        // turned on.
        var tmpPos = ECS.Get<LocalToWorld>(m_previewEntity);

        var createdBuildingEntity = m_buildingConfig.CreateEntity();

        ECS.Add(createdBuildingEntity, new BuildingInitComponent
        {
            Position = tmpPos.Position, Rotation = tmpPos.Rotation
        });

        ECS.Add(createdBuildingEntity, new BuildingPlacementInitComponent
        {
            Position = tmpPos.Position, Rotation = tmpPos.Rotation, Animate = true, Source = AddSource.NONE
        });
        
        CreateConstructionFromPreview(createdBuildingEntity, m_buildingConfig.BuildableObjectInfo.Vfx);
    }

    private void TogglePreview(bool isOverUI)
    {
        // Hide preview config if mouse is on UI
        m_gridPreview.gameObject.SetActive(!isOverUI);
        if (ECS.HasObject<UnityInstanceComponent>(m_previewEntity))
        {
            ECS.GetObject<UnityInstanceComponent>(m_previewEntity).Instance.SetActive(!isOverUI);
        }

        // The aura is removed or recreated only on transitions, since each branch checks whether
        // it currently exists. Recreating it also needs ShowPreviewAura to be called again for the
        // current config.
        if (isOverUI && PreviewAuraHelper.HasShowPreviewAura())
        {
            PreviewAuraHelper.RemoveShowPreviewAura();
        }

        if (!isOverUI && !PreviewAuraHelper.HasShowPreviewAura())
        {
            PreviewAuraHelper.CreateShowPreviewAuraIfNotExist();
            ShowPreviewAura(m_buildingConfig);
        }
    }
}

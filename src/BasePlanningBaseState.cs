/*
 * Base-planning state shared by the concrete planning modes. Each frame it casts a ray from the
 * camera through the mouse and writes the resulting grid position into m_mouse. It can build an
 * ECS preview entity for a building being placed, and later turn that preview into a construction
 * site. OnEnter caches the zone grid, builds the entity queries and asks PreviewAuraHelper to set
 * up the preview aura; OnLeave asks it to remove the aura. CreatePreview assigns m_previewEntity,
 * which CanBuild, AddAuraMasks, ShowPreviewAura and CreateConstructionFromPreview all read, so it
 * must run before any of them.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.General.Building;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.Input;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Engine.GeneralECS.Transform;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;

public class BasePlanningBaseState : FiniteState
{
    /// <summary>
    /// Filled lazily by the Camera property.
    /// </summary>
    protected Camera m_camera;

    /// <summary>
    /// Only assigned when the current zone has a ZoneGridComponent; otherwise it keeps its earlier
    /// value, which may be null.
    /// </summary>
    protected ZoneGridComponent m_zoneGridComponent;
    protected MouseGridPositionComponent m_mouse;
    protected EntityQuery m_occupiedTilesQuery;
    protected EntityQuery m_availableFoundationsQuery;
    protected EntityQuery m_entryTilesQuery;
    protected EntityQuery m_terrainQuery;

    /// <summary>
    /// Unity's null check is also true for a destroyed camera, so the property looks up Camera.main
    /// again after the cached camera is destroyed, not only on first use.
    /// </summary>
    protected Camera Camera
    {
        get
        {
            if (m_camera == null)
                m_camera = Camera.main;
            return m_camera;
        }
    }

    protected EntityManager m_entityManager;
    /// <summary>
    /// Shared by every preview method; DestroyPreview sets it back to Entity.Null.
    /// </summary>
    protected Entity m_previewEntity;

    public override void OnEnter()
    {
        // If the zone has no grid component, the field is left unchanged instead of cleared.
        if (Singleton<Oblelin.Engine.ZoneManagement.ZoneManager>.Instance.CurrentZone.TryGetComponent(out ZoneGridComponent zoneGridComponent))
        {
            m_zoneGridComponent = zoneGridComponent;
        }

        // The queries must exist before the first OnUpdate, which reads m_terrainQuery.
        RefreshQueries();
        PreviewAuraHelper.CreateShowPreviewAuraIfNotExist();
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        // Rebuilds the queries against whatever World.DefaultGameObjectInjectionWorld is at this
        // moment.
        RefreshQueries();
    }

    public override void OnLeave()
    {
        PreviewAuraHelper.RemoveShowPreviewAura();
    }

    public override void OnRegister()
    {

    }

    public override void OnUpdate(float deltaTime)
    {
        var ray = Camera.ScreenPointToRay(InputManager.MousePosition);

        // A ref to the field, so CalculateGridPosition writes straight into m_mouse rather than
        // into a copy.
        ref var mouse = ref m_mouse;
        // GetSingleton throws unless exactly one entity has both CurrentZoneComponent and
        // MapSettingsComponent.
        var mapSettingsComponent = m_terrainQuery.GetSingleton<MapSettingsComponent>();
        GridPositionCalculator.CalculateGridPosition(ray, ref mouse, mapSettingsComponent);
    }

    // Virtual methods

    protected virtual void CreatePreview(PrefabEntityConfig config, BuildableObjectInfo info, bool requireFoundation = false, bool requireEntryTiles = false)
    {
        // Overwrites m_previewEntity without destroying an earlier preview, so call DestroyPreview
        // first; otherwise the old entity stays alive and is no longer tracked.
        m_previewEntity = ECS.EntityManager.CreateEntity();

        // Add components
        ECS.AddShared(m_previewEntity, new ConfigComponent { Value = config });
        ECS.AddShared(m_previewEntity, new Engine.GeneralECS.Runtime.Common.AssetReferenceComponent { Reference = config.Prefab });
        ECS.Add(m_previewEntity, new RequireFoundationComponent { Value = requireFoundation });

        // The preview GameObject is spawned at once and stored in UnityInstanceComponent, so
        // CreateConstructionFromPreview can use it immediately for previews made here.
        var previewGameobject = Object.Instantiate(info.Preview);
        ECS.AddObject(m_previewEntity, new UnityInstanceComponent { Instance = previewGameobject });

        ECS.Add<MouseGridPositionComponent>(m_previewEntity);

        ECS.Add(m_previewEntity, new BuildingPreviewComponent { OriginBuilding = Entity.Null });
        ECS.Add<Translation>(m_previewEntity);
        ECS.Add<CalculateCostComponent>(m_previewEntity);
        ECS.Add(m_previewEntity, new Rotation { Value = quaternion.identity });
        ECS.Add<LocalToWorld>(m_previewEntity);
        ECS.Add<DynamicTransformComponent>(m_previewEntity);

        ECS.AddObject(m_previewEntity, previewGameobject.transform);

        // Add stuff to calculate total cost(bricks, foundation tiles)
        ECS.Add<CalculatedOccupiedTilesComponent>(m_previewEntity);
        var buildCostComponent = new BuildCostComponent();
        // Fills the cost dictionary from the building's required items; the foundation and
        // entry-tile costs below are held in separate components next to TotalCostComponent.
        BaseCostComponent.ConvertToDictionary(buildCostComponent.Value, info.RequiredItems);
        ECS.AddObject(m_previewEntity, buildCostComponent);
        // Size components are added only when the config defines an ObjectSizeComponent.
        if (config.TryGetComponentData(out ObjectSizeComponent objectSize))
        {
            ECS.Add(m_previewEntity, objectSize);
            ECS.Add<WorldObjectSizeComponent>(m_previewEntity);
        }

        // The foundation tile cost and its rendering are added only for buildings that need a
        // foundation.
        if (requireFoundation)
        {
            ECS.AddObject(m_previewEntity, new OccupiedTilesCostComponent());
            ECS.Add<RenderFoundationTilesComponent>(m_previewEntity);
        }

        // Entry tiles get their own calculated tiles, rendering and cost only when requested.
        if (requireEntryTiles)
        {
            ECS.Add<CalculatedEntryTilesComponent>(m_previewEntity);
            ECS.Add<RenderEntryTilesComponent>(m_previewEntity);
            ECS.AddObject(m_previewEntity, new EntryTilesCostComponent());
        }

        ECS.AddObject(m_previewEntity, new TotalCostComponent());

        // Add shared zone component
        ECS.AddShared(m_previewEntity, new ZoneComponent { Zone = Singleton<Oblelin.Engine.ZoneManagement.ZoneManager>.Instance.CurrentZone.Id });
    }

    /// <summary>
    /// The Exists check means that calling this a second time, or while the field is Entity.Null,
    /// does nothing.
    /// </summary>
    protected virtual void DestroyPreview()
    {
        // Destroy preview
        if (ECS.EntityManager.Exists(m_previewEntity))
        {
            ECS.EntityManager.DestroyEntity(m_previewEntity);
            m_previewEntity = Entity.Null;
        }
    }

    /// <summary>
    /// Building is allowed unless the preview currently carries a CantBuildComponent.
    /// </summary>
    protected bool CanBuild()
    {
        var cantBuild = ECS.Has<CantBuildComponent>(m_previewEntity);
        return !cantBuild;
    }

    protected void CreateConstructionFromPreview(Entity targetEntity, GameObject vfxPrefab)
    {
        if (ECS.HasObject<UnityInstanceComponent>(m_previewEntity))
        {
            //if the instance is already spawned
            var unityInstance = ECS.GetObject<UnityInstanceComponent>(m_previewEntity);
            CreateConstruction(m_previewEntity, targetEntity, unityInstance.Instance, vfxPrefab);
        }
        else
        {
            //if the instance isnt spawned yet, do it after it is spawned.
            void SpawnConstruction((Entity, GameObject) instance)
            {
                if (instance.Item1 == m_previewEntity)
                {
                    // It unsubscribes itself before building, so construction happens once per
                    // subscription.
                    EventBus.RemoveListener<(Entity, GameObject)>(SpawnSystemEvents.ENTITY_SPAWNED, SpawnConstruction);
                    CreateConstruction(m_previewEntity, targetEntity, instance.Item2, vfxPrefab);
                }
            }

            EventBus.AddListener<(Entity, GameObject)>(SpawnSystemEvents.ENTITY_SPAWNED, SpawnConstruction);
        }

    }

    /// <summary>
    /// The clone becomes the construction-site visual, while the preview object keeps its own
    /// materials. The construction site is placed at the clone's position with identity rotation.
    /// </summary>
    private void CreateConstruction(Entity previewEntity, Entity targetEntity, GameObject previewGameObject, GameObject vfxPrefab)
    {
        // The clone copies the preview's current materials, so the preview is reset to its
        // originals first and only the clone switches to construction materials.
        previewGameObject.GetComponent<BuildingPreview>().SetOriginalMaterials();
        var newPreviewGameobject = Object.Instantiate(previewGameObject);
        var position = newPreviewGameobject.transform.position;

        // Apply construction materials
        var buildingPreview = newPreviewGameobject.GetComponent<BuildingPreview>();
        buildingPreview.SetConstructionMaterials();

        // Needs CalculatedOccupiedTilesComponent on the preview, which CreatePreview always adds.
        var occupiedTiles = ECS.Get<CalculatedOccupiedTilesComponent>(previewEntity).Value;

        var constructor = Object.Instantiate(SingletonScriptableObject<BasePlanningConfig>.Instance.ConstructionSitePrefab, position, Quaternion.identity);
        constructor.Setup(newPreviewGameobject, targetEntity, occupiedTiles);

        // Dispatch event and instantiate some VFX
        EventBus.Dispatch(BuildingEvents.CONSTRUCTION_SITE_INSTANTIATED, targetEntity);

        // VFX
        if (vfxPrefab)
        {
            // The VFX is parented to the clone, so it follows that object.
            Object.Instantiate(vfxPrefab, position, newPreviewGameobject.transform.rotation, newPreviewGameobject.transform);
        }
        else
        {
            Debug.LogWarning($"{previewGameObject} is missing the construction vfx prefab");
        }
    }

    private void RefreshQueries()
    {
        m_entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;

        m_occupiedTilesQuery = m_entityManager.CreateEntityQuery(new ComponentType[]
        {
            ComponentType.ReadOnly<OccupiedTilesComponent>(),
        });
        m_entryTilesQuery = m_entityManager.CreateEntityQuery(new ComponentType[]
        {
            ComponentType.ReadOnly<EntryTilesComponent>(),
        });

        // The terrain query matches entities that have both the current-zone and the map-settings
        // components.
        m_terrainQuery = m_entityManager.CreateEntityQuery(new ComponentType[]
        {
            ComponentType.ReadOnly<CurrentZoneComponent>(),
            ComponentType.ReadOnly<MapSettingsComponent>()
        });
    }

    /// <summary>
    /// Only the component types that the config declares are added to the preview. The values read
    /// from the config are discarded, so each one is added with its default value or as an empty
    /// buffer.
    /// </summary>
    protected void AddAuraMasks(BuildingConfig buildingConfig)
    {
        if (buildingConfig.TryGetEntityComponentConfig(out QualityAuraReceiverComponent qualityAuraReceiverComponent))
        {
            ECS.AddDynamicBuffer<QualityProviderBufferElement>(m_previewEntity);
        }
        
        if (buildingConfig.TryGetComponentData(out AccumulatedValueComponent _))
        {
            ECS.Add<AccumulatedValueComponent>(m_previewEntity);
        }
        
        if (buildingConfig.TryGetEntityComponentConfig(out HousingComponentConfig _))
        {
            ECS.AddDynamicBuffer<ActivityComponent>(m_previewEntity);
        }
        
        if (buildingConfig.TryGetComponentData(out GeneralQualityGroupComponent _))
        {
            ECS.Add<GeneralQualityGroupComponent>(m_previewEntity);
        }
        
        if (buildingConfig.TryGetComponentData(out ActivityQualityGroupComponent _))
        {
            ECS.Add<ActivityQualityGroupComponent>(m_previewEntity);
        }
    }

    /// <summary>
    /// Only the first child that is an AuraConfig with a non-global AuraComponent gets a preview;
    /// the loop stops after it.
    /// </summary>
    protected void ShowPreviewAura(BuildingConfig buildingConfig)
    {
        var children = buildingConfig.Children;
        foreach (var child in children)
        {
            if (child is AuraConfig auraConfig && auraConfig.TryGetComponentData(out AuraComponent auraComponent)
                                               &&
                                               auraComponent.IsGlobal == false)
            {
                CreatePreviewAura(auraConfig, auraComponent);
                break;
            }
        }
    }

    private void CreatePreviewAura(AuraConfig auraConfig, AuraComponent auraComponent)
    {
        // The helper supplies the entity mask and highlight type for the aura config.
        PreviewAuraHelper.CreateMask(auraConfig, out EntityQueryMask entityMask, out HighlightType highlightType);

        ECS.AddDynamicBuffer<ChildEntityGroup>(m_previewEntity);
        ECS.Add<HasChildrenComponent>(m_previewEntity);

        var auraEntity = ECS.EntityManager.CreateEntity();
        ECS.Add<LocalToWorld>(auraEntity);
        ECS.Add<Translation>(auraEntity);
        ECS.Add(auraEntity, new Rotation { Value = quaternion.identity });
        // Parent together with LocalToParent makes the aura entity follow the preview's transform.
        ECS.Add(auraEntity, new Parent { Value = m_previewEntity });
        ECS.Add<LocalToParent>(auraEntity);

        // The buffer is fetched only after the structural changes above, because adding components
        // or creating entities invalidates buffers fetched earlier.
        var buildingChildren = ECS.GetDynamicBuffer<ChildEntityGroup>(m_previewEntity);
        buildingChildren.Add(auraEntity);

        ECS.Add(auraEntity, new PreviewAuraComponent()
        {
            Radius = auraComponent.Radius,
            EntityMask = entityMask,
            HighlightType = highlightType,
            ApplyOnlyToHoverBuilding = false,
            ShowArrows = false
        });
        // Added last, once the aura entity already holds its radius data.
        ECS.Add(auraEntity, new ShowRadiusPreviewAuraComponent());
    }
}

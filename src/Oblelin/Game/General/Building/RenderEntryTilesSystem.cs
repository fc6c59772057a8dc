/*
 * While a building preview exists, this system draws entry tiles with the zone's placement mask
 * material. It reads the single preview entity's rotation and calculated occupied tiles. Then, for
 * every entity with both EntryTilesComponent and OccupiedTilesComponent, it computes the entry
 * tile rotation and draws the tile. It runs after CalculateEntryTilesSystem, so the entry rects
 * are current.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// A class that implements the <c>RenderEntryTilesSystem</c>.
    /// </summary>
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(CalculateEntryTilesSystem))]
    public class RenderEntryTilesSystem : SystemBase
    {
        /// <summary>
        /// The m zone provider
        /// </summary>
        private CurrentZoneSystemGroup m_zoneProvider;
        /// <summary>
        /// The m building preview query
        /// </summary>
        private EntityQuery m_buildingPreviewQuery;

        /// <summary>
        /// Called when [create].
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            // The update is skipped unless a BuildingPreviewComponent singleton exists.
            RequireSingletonForUpdate<BuildingPreviewComponent>();
            // This query matches a preview that carries the render-foundation flag and calculated
            // occupied tiles.
            m_buildingPreviewQuery = EntityManager.CreateEntityQuery(new ComponentType[]
            {
                ComponentType.ReadOnly<BuildingPreviewComponent>(),
                ComponentType.ReadOnly<RenderFoundationTilesComponent>(),
                ComponentType.ReadOnly<CalculatedOccupiedTilesComponent>()
            });
            // Requiring this query means GetSingletonEntity in OnUpdate is only reached when at
            // least one match exists.
            RequireForUpdate(m_buildingPreviewQuery);
        }

        /// <summary>
        /// Called when this entity is updated.
        /// </summary>
        protected override void OnUpdate()
        {
            var material = ZoneResources.Instance.PlacementMaskMaterial;
            var mapSettings = GetComponent<MapSettingsComponent>(m_zoneProvider.CurrentZoneEntity);
            var previewEntity = m_buildingPreviewQuery.GetSingletonEntity();
            var occupiedTiles = GetComponent<CalculatedOccupiedTilesComponent>(previewEntity).Value;
            // The float quaternion is cast to UnityEngine.Quaternion so eulerAngles gives the
            // preview's rotation in degrees.
            var entryTileRotation = ((Quaternion)GetComponent<Rotation>(previewEntity).Value).eulerAngles;

            // The lookup is read-only, and it is marked WithReadOnly on the ForEach to match.
            var terrainDataGetter = GetBufferFromEntity<MapTerrainData>(true);
            Entities.WithReadOnly(terrainDataGetter).WithoutBurst().
                ForEach((in EntryTilesComponent entryTile, in OccupiedTilesComponent occupiedTilesComponent) =>
                {
                    // The rotation comes from the preview's euler angles, this entity's entry rect
                    // and this entity's own occupied tiles.
                    var rotation = BasePlanningUtils.GetEntryTileRotation(entryTileRotation, entryTile.EntryRect, occupiedTilesComponent.OccupiedTiles);
                    _ = terrainDataGetter[m_zoneProvider.CurrentZoneEntity];
                    // Drawing receives the preview's calculated occupied tiles. This entity's
                    // OccupiedTiles only feed the rotation above.
                    BasePlanningRenderer.DrawTile(null, entryTile.EntryRect, material, rotation, mapSettings, true, occupiedTiles);
                }).Run();
        }
    }

}

/*
 * Wraps a query for the current zone entity, meaning the one carrying CurrentZoneComponent,
 * MapSettingsComponent, ZoneComponent and a MapTerrainData buffer, and exposes its data as
 * properties. Each property resolves the singleton again on every access, so values always reflect
 * the entity matched at that moment.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public class TerrainQueryController
    {
        
        private EntityManager m_entityManager;
        private EntityQuery m_currentZoneQuery;
        
        public EntityQuery CurrentZoneQuery => m_currentZoneQuery;
        /// <summary>
        /// GetSingletonEntity throws unless exactly one entity matches, so callers should test
        /// HasCurrentZone before using this or any property built on it.
        /// </summary>
        public Entity CurrentZoneEntity => CurrentZoneQuery.GetSingletonEntity();
        public bool HasCurrentZone => !CurrentZoneQuery.IsEmptyIgnoreFilter;
        /// <summary>
        /// Fetched fresh on each access; a buffer held across structural changes to the entity
        /// becomes invalid.
        /// </summary>
        public DynamicBuffer<MapTerrainData> TerrainData => m_entityManager.GetBuffer<MapTerrainData>(CurrentZoneEntity);
        public DynamicBuffer<MapEntityData> MapEntityData => m_entityManager.GetBuffer<MapEntityData>(CurrentZoneEntity);
        public ConfigId CurrentZoneId => m_entityManager.GetSharedComponentData<ZoneComponent>(CurrentZoneEntity).Zone;

        public MapSettingsComponent MapSettings => CurrentZoneQuery.GetSingleton<MapSettingsComponent>();

        public TerrainQueryController(EntityManager entityManager)
        {
            this.m_entityManager = entityManager;
            m_currentZoneQuery = entityManager.CreateEntityQuery(
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>(),
                ComponentType.ReadOnly<ZoneComponent>(),
                ComponentType.ReadOnly<MapTerrainData>());
        }
    }
    
}

/*
 * Base for system groups that run only while a current-zone entity exists. Each update reads that
 * singleton entity, its MapSettingsComponent and its zone id into fields before child systems
 * update, so those systems reach the zone's data through the properties and helpers below. The
 * cached values reflect the last update, while HasActiveZone queries live.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    public abstract class BaseCurrentZoneSystemGroup : ComponentSystemGroup
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            // An empty query skips the group and all its children, so GetSingletonEntity in
            // OnUpdate always has an entity to find.
            RequireForUpdate(ECS.CurrentZoneQuery);
        }

        protected override void OnUpdate()
        {
            // Since this is a SystemGroup, this will only be run when the get the first entity that is part of this
            // group.
            m_currentZoneEntity = ECS.CurrentZoneQuery.GetSingletonEntity();
            m_mapSettings = EntityManager.GetComponentData<MapSettingsComponent>(m_currentZoneEntity);
            m_zoneId = EntityManager.GetSharedComponentData<ZoneComponent>(m_currentZoneEntity).Zone;

            // Children update after the fields are refreshed, so they see this frame's zone.
            base.OnUpdate();
        }

        private Entity m_currentZoneEntity;
        private MapSettingsComponent m_mapSettings;
        private ConfigId m_zoneId;
        public Entity CurrentZoneEntity => m_currentZoneEntity;
        /// <summary>
        /// Returns a reference to the cached copy; edits change this field only, not the component
        /// on the entity.
        /// </summary>
        public ref MapSettingsComponent MapSettings => ref m_mapSettings;
        public ConfigId ZoneId => m_zoneId;

        public bool HasActiveZone => !ECS.CurrentZoneQuery.IsEmpty;
        public Entity ActiveZoneEntity => m_currentZoneEntity;
        public int2 CurrentZoneGridSize => m_mapSettings.GridSize;

        /// <summary>
        /// The entity standing on each tile of the zone, indexed by tile.
        /// </summary>
        public DynamicBuffer<Entity> OccupiedTiles => EntityManager.GetBuffer<MapEntityData>(m_currentZoneEntity).Reinterpret<Entity>();

        public bool TryGetMapSettings(out MapSettingsComponent mapSettings)
        {
            // With no active zone the out value is default, even if an earlier zone's settings are
            // still cached.
            mapSettings = HasActiveZone ? m_mapSettings : default;
            return HasActiveZone;
        }

        public T GetZoneComponent<T>() where T : struct, IComponentData
        {
            return EntityManager.GetComponentData<T>(m_currentZoneEntity);
        }

        public DynamicBuffer<T> GetZoneBuffer<T>() where T : struct, IBufferElementData
        {
            return EntityManager.GetBuffer<T>(m_currentZoneEntity);
        }
    }
}

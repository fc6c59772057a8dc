/*
 * Parent group for the HQ connection systems, placed after building init and foundation change
 * requests inside the current-zone group, and updating only while a CurrentZoneComponent singleton
 * exists. It forwards the current zone's map settings, entity and id from CurrentZoneSystemGroup
 * and holds the HQ's grid index. It looks up the zone's HQConnectionComponent and creates one on
 * first access. Child systems call SetConnected and SetDisconnected to swap the two connection
 * tags through their own command buffer.
 */
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [UpdateAfter(typeof(BuildingInitSystem))]
    [UpdateAfter(typeof(FoundationChangeRequestSystem))]
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class HQConnectionSystemGroup : ComponentSystemGroup
    {
        private CurrentZoneSystemGroup m_group;
        /// <summary>
        /// Each access builds a new query filtered to the current ZoneId; the caller owns it and
        /// must dispose it, as HQConnection does with using.
        /// </summary>
        private EntityQuery m_graphComponentQuery
        {
            get
            {
                var query = EntityManager.CreateEntityQuery(
                    ComponentType.ReadOnly<HQConnectionComponent>(),
                    ComponentType.ReadOnly<ZoneComponent>());
                query.SetSharedComponentFilter(new ZoneComponent { Zone = ZoneId });
                return query;
            }
        }


        public HQConnectionComponent HQConnection
        {
            get
            {
                using (var query = m_graphComponentQuery)
                using (var entities = query.ToEntityArray(Allocator.TempJob))
                {
                    // If this zone has no component yet, a new entity is created holding a default
                    // HQConnectionComponent, and later lookups return the stored data instead.
                    if (entities.Length == 0)
                    {
                        return CreateHqConnectionComponent();
                    }
                    else if (entities.Length == 1)
                    {
                        var entity = entities[0];
                        return EntityManager.GetComponentData<HQConnectionComponent>(entity);
                    }
                    else
                    {
                        throw new System.InvalidOperationException("requires requires that exactly one HQConnectionComponent matches this query");
                    }
                }
            }
        }

        /// <summary>
        /// Returned by ref, so callers that write to it change the parent group's map settings.
        /// </summary>
        public ref MapSettingsComponent MapSettings => ref m_group.MapSettings;
        public Entity CurrentZoneEntity => m_group.CurrentZoneEntity;
        public Engine.Database.ConfigId ZoneId => m_group.ZoneId;

        protected override void OnCreate()
        {
            base.OnCreate();
            RequireSingletonForUpdate<CurrentZoneComponent>();
            m_group = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public void SetDisconnected(EntityCommandBuffer ecb, Entity entity)
        {
            // The check reads the live state, not the buffered one, so an already disconnected
            // entity records nothing, while two calls before playback both record commands.
            if (!EntityManager.HasComponent<DisconnectedBuildingComponent>(entity))
            {
                ecb.AddComponent<DisconnectedBuildingComponent>(entity);
                ecb.RemoveComponent<ConnectedBuildingComponent>(entity);
            }
        }

        public void SetConnected(EntityCommandBuffer ecb, Entity entity)
        {
            if (!EntityManager.HasComponent<ConnectedBuildingComponent>(entity))
            {
                ecb.AddComponent<ConnectedBuildingComponent>(entity);
                ecb.RemoveComponent<DisconnectedBuildingComponent>(entity);
            }
        }

        HQConnectionComponent CreateHqConnectionComponent()
        {
            HQConnectionComponent component = new HQConnectionComponent();
            var e = EntityManager.CreateEntity();
            EntityManager.AddComponentData(e, component);
            EntityManager.AddSharedComponentData(e, new ZoneComponent { Zone = ZoneId });

            return component;
        }


        /// <summary>
        /// -1 stands for no HQ, and the connection systems then mark every building that requires a
        /// connection as disconnected.
        /// </summary>
        public int HQBuildingGridIndex { get; set; } = -1;
    }
}

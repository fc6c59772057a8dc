/*
 * Gives each resource node waiting with an init component in the current zone its place in the
 * world, once. Its position is turned into a grid index into the zone's terrain buffer. A free
 * cell marks the node to spawn, and a cell with a foundation marks it blocked. The system is
 * ordered after FoundationChangeRequestSystem, and every change goes through the end-simulation
 * command buffer.
 */
using UnityEngine;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;

using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;

namespace Oblelin.Game.ResourceNodes {
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(FoundationChangeRequestSystem))]
    public partial class ResourceSpawnSystem : MainThreadSystemBase {
        CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate() {
            base.OnCreate();
            // Kept so each update can fetch the current zone's MapTerrainData buffer.
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate() {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            var mapSettings = GetSingleton<MapSettingsComponent>();
            var mapTerrain = m_zoneProvider.GetZoneBuffer<MapTerrainData>();

            Entities
                .WithAll<ResourceNodeComponent, ZoneComponent>()
                .ForEach((Entity entity, in InitResourceNodeComponent initResourceNodeComponent) =>
                {
                    var gridPos = initResourceNodeComponent.Position.WorldToGrid();
                    // The grid position is flattened with the singleton's map size into the index
                    // used for mapTerrain.
                    var gridIndex = gridPos.GridToIndex(mapSettings.MapSize);

                    // Only a cell with no foundation lets the node spawn. Either way the node
                    // still gets the transform components below.
                    if (mapTerrain[gridIndex].FoundationType == FoundationType.None) {
                        ecb.AddComponent<SpawnComponent>(entity);
                    }
                    else {
                        ecb.AddComponent<ResourceNodeBlockedComponent>(entity);
                    }

                    ecb.AddComponent<StaticTransformComponent>(entity);
                    ecb.AddComponent(entity, new Translation { Value = initResourceNodeComponent.Position });
                    ecb.AddComponent<LocalToWorld>(entity);
                    // Once the buffer plays back, removing this component drops the entity from
                    // the query, so each node is placed a single time.
                    ecb.RemoveComponent<InitResourceNodeComponent>(entity);
                }).Run();
        }
    }
}

/*
 * Turns derelict foundation cells back to normal inside the rectangle of each
 * DerelictFoundationChangeRequest entity, editing the terrain buffer of the current zone.
 * Afterwards the zone entity gets an UpdateFoundationDataComponent carrying the request's Animate
 * flag, and the request entity is destroyed, so each request is handled once.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class DerelictFoundationChangeRequestSystem : MainThreadSystemBase
    {
        private CurrentZoneSystemGroup m_group;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            
            // The zone group supplies the map settings and the current zone entity that are read
            // inside the loop.
            m_group = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }
        
        protected override void OnUpdate()
        {
            BufferFromEntity<MapTerrainData> mapTerrainDatas = GetBufferFromEntity<MapTerrainData>();
            // Adding the component and destroying the request are recorded here and played back
            // later, since structural changes can't be made while ForEach iterates.
            EntityCommandBuffer ecb    = m_endSimulationEcbSystem.CreateCommandBuffer();
            
            Entities
                .ForEach((Entity entity, in DerelictFoundationChangeRequest request) =>
                {
                    MapSettingsComponent mapSettings = m_group.MapSettings;
                    DynamicBuffer<MapTerrainData> mapTerrainData = mapTerrainDatas[m_group.CurrentZoneEntity];
                    // The rect is walked in whole grid-size blocks, each covered cell by cell:
                    // with a width of 8 and GridSize.x 4, dx takes 0 and 4 and x runs 0 to 3,
                    // giving columns Rect.x to Rect.x + 7.
                    for (int dx = 0; dx < request.Rect.width; dx += mapSettings.GridSize.x)
                    {
                        for (int dy = 0; dy < request.Rect.height; dy += mapSettings.GridSize.y)
                        {
                            for (int x = 0; x < mapSettings.GridSize.x; x++)
                            {
                                for (int y = 0; y < mapSettings.GridSize.y; y++)
                                {
                                    int index = GridUtils.GridToIndex(new int2(request.Rect.x + dx + x, request.Rect.y + dy + y), mapSettings.MapSize);
                                    
                                    MapTerrainData terrainData = mapTerrainData[index];
                                    if (terrainData.FoundationType.IsDerelict())
                                    {
                                        terrainData.FoundationType = FoundationType.Normal;
                                        
                                        // MapTerrainData is a struct copy, so the change only
                                        // lands once it is written back into the buffer.
                                        mapTerrainData[index] = terrainData;
                                    }
                                }
                            }
                        }
                    }
                    
                    ecb.AddComponent(m_group.CurrentZoneEntity, new UpdateFoundationDataComponent { Animate = request.Animate });
                    ecb.DestroyEntity(entity);
                })
                .WithoutBurst()
                .Run();
        }
    }
}

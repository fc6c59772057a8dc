/*
 * Decides whether a foundation request fits a grid-sized block of tiles, and while a foundation
 * drag is active draws the dragged rectangle and plays a move sound. Both systems update only
 * while an entity with CurrentZoneComponent and MapSettingsComponent exists and a
 * FoundationBuildStateComponent singleton is present. Each builds the same rectangle from the
 * drag's start and end positions, widened by one grid block. The render system passes that
 * rectangle and the current zone's terrain buffer to BasePlanningRenderer.DrawFoundation. The
 * sound system moves a persistent emitter to the rectangle's centre and posts a sound when the
 * rectangle changes, at most once per 0.05 seconds.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.UI;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public static class FoundationBuildHelper
    {
        /// <summary>
        /// Walks the GridSize.x by GridSize.y block whose lower-left tile is position, turning each
        /// cell into a buffer index with GridUtils.GridToIndex and MapSize, and returns false at
        /// the first tile that fails. A tile passes when its TerrainType flags share at least one
        /// bit with the request's TerrainType, e.g. tile 0b01 against request 0b10 gives 0 and
        /// fails.
        /// </summary>
        public static bool CanBuild(MapSettingsComponent mapSettings, int2 position, DynamicBuffer<MapTerrainData> terrainData, in FoundationChangeRequestComponent buildRequest, bool skipBuiltTiles)
        {
            for (int x = 0; x < mapSettings.GridSize.x; x++)
            {
                for (int y = 0; y < mapSettings.GridSize.y; y++)
                {
                    int i = GridUtils.GridToIndex(position + new int2(x, y), mapSettings.MapSize);
                    MapTerrainData tile = terrainData[i];

                    // When skipBuiltTiles is set and the request has NoOverride, a tile with a
                    // non-derelict foundation is rejected. A derelict foundation, or a request
                    // without NoOverride, falls through to the terrain test.
                    if (skipBuiltTiles && tile.FoundationType != FoundationType.None && tile.FoundationType.IsNotDerelict() && buildRequest.NoOverride)
                    {
                        return false;
                    }
                    else if ((tile.TerrainType & buildRequest.TerrainType) == 0)
                    {
                        return false;
                    }
                }
            }
            // Also true when GridSize has a zero component, because then no tile is visited.
            return true;
        }
    }

    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public partial class FoundationBuildRenderSystem : SystemBase
    {
        /// <summary>
        /// Resolved from Camera.main once per OnStartRunning rather than every frame.
        /// </summary>
        private Camera m_camera;
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            m_camera = Camera.main;
            RequireForUpdate(EntityManager.CreateEntityQuery(new[]
            {
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>()
            }));
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            RequireSingletonForUpdate<FoundationBuildStateComponent>();
        }

        protected override void OnUpdate()
        {
            BufferFromEntity<MapTerrainData> terrainDataGetter = GetBufferFromEntity<MapTerrainData>();
            Entities
            .WithoutBurst()
            .ForEach((in FoundationBuildStateComponent state) =>
            {
                // While the pointer is over a UI element, nothing is drawn for that frame.
                if (OblelinInputModule.IsOverUIElement())
                {
                    return;
                }
                MapSettingsComponent mapSettings = m_zoneProvider.MapSettings;

                int2 min = math.min(state.StartPosition, state.EndPosition);
                int2 max = math.max(state.StartPosition, state.EndPosition);
                // The drag may run in any direction, so the corners are ordered first. GridSize is
                // added so that the block starting at max is covered too. Example: start (4,2),
                // end (0,6), GridSize (2,2) gives min (0,2), max (4,6) and a rect at (0,2) of size
                // 6x6.
                RectInt rect = new RectInt(min.x, min.y, max.x - min.x + mapSettings.GridSize.x, max.y - min.y + mapSettings.GridSize.y);
                // Looked up by the current zone entity on every update, so a zone change is picked
                // up without extra state.
                DynamicBuffer<MapTerrainData> terrainData = terrainDataGetter[m_zoneProvider.CurrentZoneEntity];

                BasePlanningRenderer.DrawFoundation(new()
                {
                    Camera = m_camera,
                    Rect = rect,
                    MapTerrainDatas = terrainData,
                    MapSettings = mapSettings,
                    Buildings = GetComponentDataFromEntity<Building.BuildingComponent>(),
                    DerelictBuildings = GetComponentDataFromEntity<DerelictBuildingComponent>(),
                    DrawDefaultTile = true
                });
            })
            .Run();
        }
    }

    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public partial class FoundationBuildSoundSystem : SystemBase
    {
        /// <summary>
        /// In seconds, compared against Time.ElapsedTime differences.
        /// </summary>
        private const float MIN_TIME_BETWEEN_MOVE_SOUND = 0.05f;
        /// <summary>
        /// The rectangle from the previous update, used to detect that the drag moved.
        /// </summary>
        private RectInt m_lastPosition;
        private CurrentZoneSystemGroup m_zoneProvider;
        private GameObject m_soundEmitter;
        private double m_lastSoundEmitTime;

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            RequireForUpdate(EntityManager.CreateEntityQuery(new[]
            {
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>()
            }));
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            RequireSingletonForUpdate<FoundationBuildStateComponent>();
            // A fresh emitter is created on each start and marked DontDestroyOnLoad so scene loads
            // do not remove it. OnStopRunning destroys it.
            m_soundEmitter = new GameObject("FoundationBuildSoundSystem");
            GameObject.DontDestroyOnLoad(m_soundEmitter);
        }

        protected override void OnStopRunning()
        {
            base.OnStopRunning();
            if (m_soundEmitter != null)
            {
                GameObject.Destroy(m_soundEmitter);
            }
        }

        protected override void OnUpdate()
        {
            Entities
            .WithoutBurst()
            .ForEach((in FoundationBuildStateComponent state) =>
            {
                if (OblelinInputModule.IsOverUIElement())
                {
                    return;
                }
                MapSettingsComponent mapSettings = m_zoneProvider.MapSettings;

                double elapsedTime = Time.ElapsedTime;

                int2 min = math.min(state.StartPosition, state.EndPosition);
                int2 max = math.max(state.StartPosition, state.EndPosition);
                RectInt rect = new RectInt(min.x, min.y, max.x - min.x + mapSettings.GridSize.x, max.y - min.y + mapSettings.GridSize.y);

                Vector2 center = rect.center;
                // The emitter follows the rectangle's centre, so the sound is positioned at the
                // drag.
                m_soundEmitter.transform.position = center.ToVector3XZ();

                double soundTime = elapsedTime - m_lastSoundEmitTime;
                // Example: moves at 0.00 s and 0.03 s play only the first sound, since 0.03 is not
                // above 0.05. m_lastSoundEmitTime starts at 0, so a first move before 0.05 s of
                // elapsed time is also silent.
                if (m_lastPosition.min != rect.min || m_lastPosition.max != rect.max)
                {
                    if (soundTime > MIN_TIME_BETWEEN_MOVE_SOUND)
                    {
                        SingletonScriptableObject<BasePlanningConfig>.Instance.BuildingMoveSound.Post(m_soundEmitter);

                        m_lastSoundEmitTime = elapsedTime;
                    }
                }
                // Stored even when the sound was throttled, so a suppressed move is not replayed
                // later unless the rectangle moves again.
                m_lastPosition = rect;
            })
            .Run();
        }
    }
}

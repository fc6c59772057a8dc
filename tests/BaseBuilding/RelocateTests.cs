using System;
using Game.BaseCamp.BasePlanning.Scripts.BaseRelocate;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Tests.Framework;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    /// <summary>
    /// A workshop built at (5, 5) in the base, the main camera straight above the map, and the
    /// planning machine in its relocate sub-state, as BasePlanningGameState registers and enters it.
    /// </summary>
    public class RelocateTests : IDisposable
    {
        private readonly FrameworkScope m_scope = new FrameworkScope();
        private readonly Camera m_camera;
        private readonly BaseWorld m_world;
        private readonly Entity m_building;
        private readonly RelocateBuildingState m_state = new RelocateBuildingState();

        public RelocateTests()
        {
            // The config scene's main camera, which the base planning systems take when the world
            // starts, looks straight down on the map.
            m_scope.UI();
            m_camera = Camera.main;
            m_camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            Mouse.current.position.SetValue(new Vector2(Screen.width / 2f, Screen.height / 2f));
            m_world = new BaseWorld();
            // The zone's load gives the spawned objects their container; the building spawns once built.
            ECS.GetExistingSystem<SpawnSystem>().SetContainer(new GameObject("BaseCamp"));
            m_building = PlacementTests.Place(new float3(5, 0, 5), quaternion.identity);
            ECS.Add<SpawnComponent>(m_building);
            TestGame.RunFrames(3);
            m_state.OnRegister();
            m_state.OnEnter();
        }

        public void Dispose()
        {
            m_world.Dispose();
            m_scope.Dispose();
        }

        private DynamicBuffer<MapEntityData> Tiles => BaseWorld.Em.GetBuffer<MapEntityData>(m_world.Zone);

        private DynamicBuffer<MapTerrainData> Terrain => BaseWorld.Em.GetBuffer<MapTerrainData>(m_world.Zone);

        /// <summary>
        /// The player points the mouse at a world point and clicks; the planning machine updates
        /// its state each frame.
        /// </summary>
        private void ClickAt(float x, float z)
        {
            m_camera.transform.position = new Vector3(x, 20f, z);
            TestGame.RunFrames(2);
            m_state.OnUpdate(1f / 60f);
            InputAction place = InputManager.BasePlanning.PlaceBuilding;
            place.Enable();
            place.SetValue(1f);
            place.SetValue(0f);
        }

        [Fact]
        public void ARelocatedBuildingMovesWithItsTilesAndEntryAndFreesItsOldTiles()
        {
            ClickAt(5f, 5f);
            ClickAt(11f, 9f);
            TestGame.RunFrames(3);
            m_state.OnLeave();

            Assert.Equal(new RectInt(10, 6, 2, 4), ECS.Get<OccupiedTilesComponent>(m_building).OccupiedTiles);
            Assert.Equal(new RectInt(10, 4, 2, 2), BaseWorld.Em.GetComponentData<EntryTilesComponent>(m_building).EntryRect);
            Assert.Equal(m_building, Tiles[6 * BaseWorld.MAP_SIZE + 10].Value);
            Assert.Equal(new Vector3(11, 0, 8), ECS.GetObject<UnityInstanceComponent>(m_building).Instance.transform.position);
            Assert.Equal(1, Terrain[4 * BaseWorld.MAP_SIZE + 10].EntryTileCount);
            Assert.Equal(Entity.Null, Tiles[3 * BaseWorld.MAP_SIZE + 4].Value);
            Assert.Equal(0, Terrain[1 * BaseWorld.MAP_SIZE + 4].EntryTileCount);
            m_world.AssertNoExceptionFrom("Relocat");
        }

        [Fact]
        public void LeavingWithTheBuildingPickedUpButNotPlacedGivesItsTilesAndEntryBack()
        {
            ClickAt(5f, 5f);
            Assert.Equal(Entity.Null, Tiles[3 * BaseWorld.MAP_SIZE + 4].Value);

            m_state.OnLeave();
            TestGame.RunFrames(2);

            Assert.Equal(new RectInt(4, 3, 2, 4), ECS.Get<OccupiedTilesComponent>(m_building).OccupiedTiles);
            Assert.Equal(m_building, Tiles[3 * BaseWorld.MAP_SIZE + 4].Value);
            Assert.Equal(1, Terrain[1 * BaseWorld.MAP_SIZE + 4].EntryTileCount);
            m_world.AssertNoExceptionFrom("Relocat");
        }
    }
}

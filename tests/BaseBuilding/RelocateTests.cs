using Game.BaseCamp.BasePlanning.Scripts.BaseRelocate;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class RelocateTests
    {
        /// <summary>
        /// The player points the mouse at a world point (a camera straight above it) and clicks.
        /// </summary>
        private static void ClickAt(Camera camera, RelocateBuildingState state, float x, float z)
        {
            camera.transform.position = new Vector3(x, 20f, z);
            TestGame.RunFrames(2);
            // The planning machine updates its state each frame.
            state.OnUpdate(1f / 60f);
            InputAction place = InputManager.BasePlanning.PlaceBuilding;
            place.Enable();
            place.SetValue(1f);
            place.SetValue(0f);
        }

        [Fact]
        public void ARelocatedBuildingMovesWithItsTilesAndEntryAndFreesItsOldTiles()
        {
            // The main camera looks straight down on the map; the base planning systems take it when the world starts.
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            Mouse.current.position.SetValue(new Vector2(Screen.width / 2f, Screen.height / 2f));
            using var world = new BaseWorld();
            // The zone's load gives the spawned objects their container; the building spawns once built.
            ECS.GetExistingSystem<SpawnSystem>().SetContainer(new GameObject("BaseCamp"));
            Entity building = PlacementTests.Place(new float3(5, 0, 5), quaternion.identity);
            ECS.Add<SpawnComponent>(building);
            TestGame.RunFrames(3);
            // The base zone is the zone manager's current zone, as its load leaves it.
            object loaded = TestGame.Get(Singleton<ZoneManager>.Instance, "m_currentZone");
            TestGame.Set(Singleton<ZoneManager>.Instance, "m_currentZone", BaseWorld.Config<Zone>(12, 100));
            // The planning machine enters its relocate sub-state as BasePlanningGameState registers it.
            var state = new RelocateBuildingState();
            state.OnRegister();
            state.OnEnter();

            ClickAt(camera, state, 5f, 5f);
            ClickAt(camera, state, 11f, 9f);
            TestGame.RunFrames(3);
            state.OnLeave();
            TestGame.Set(Singleton<ZoneManager>.Instance, "m_currentZone", loaded);
            Object.Destroy(camera.gameObject);

            DynamicBuffer<MapEntityData> tiles = BaseWorld.Em.GetBuffer<MapEntityData>(world.Zone);
            DynamicBuffer<MapTerrainData> terrain = BaseWorld.Em.GetBuffer<MapTerrainData>(world.Zone);
            Assert.Equal(new RectInt(10, 6, 2, 4), ECS.Get<OccupiedTilesComponent>(building).OccupiedTiles);
            Assert.Equal(new RectInt(10, 4, 2, 2), BaseWorld.Em.GetComponentData<EntryTilesComponent>(building).EntryRect);
            Assert.Equal(building, tiles[6 * 16 + 10].Value);
            Assert.Equal(Entity.Null, tiles[3 * 16 + 4].Value);
            Assert.Equal(1, terrain[4 * 16 + 10].EntryTileCount);
            Assert.Equal(0, terrain[1 * 16 + 4].EntryTileCount);
            world.AssertNoExceptionFrom("Relocat");
        }
    }
}

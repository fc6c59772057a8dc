using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Oblelin.Game.General.Planning;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Tests.Combat;
using Oblelin.Tests.SaveLoad;
using UnityEngine.InputSystem;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class PlacementTests
    {
        private static BuildingConfig Workshop => BaseWorld.Config<BuildingConfig>(12, 1);

        /// <summary>
        /// What the placement state does when the player places the selected building at a point.
        /// </summary>
        internal static Entity Place(float3 position, quaternion rotation)
        {
            Entity building = Workshop.CreateEntity();
            ECS.Add(building, new BuildingInitComponent { Position = position, Rotation = rotation });
            ECS.Add(building, new BuildingPlacementInitComponent { Position = position, Rotation = rotation, Animate = true });
            return building;
        }

        [Fact]
        public void APlacedBuildingTakesItsTilesAndEntryAndIsConstructedInTheZone()
        {
            using var world = new BaseWorld();
            var constructed = BaseWorld.Heard(BuildingEvents.ON_CONSTRUCTED);
            // A derelict foundation under the building's first cell is replaced by a normal one.
            DynamicBuffer<MapTerrainData> terrain = BaseWorld.Em.GetBuffer<MapTerrainData>(world.Zone);
            foreach (int tile in new[] { 3 * BaseWorld.MAP_SIZE + 4, 3 * BaseWorld.MAP_SIZE + 5, 4 * BaseWorld.MAP_SIZE + 4, 4 * BaseWorld.MAP_SIZE + 5 })
            {
                terrain[tile] = new MapTerrainData { FoundationType = FoundationType.Derelict5, TerrainType = TerrainType.Ground, IsBuildable = true };
            }

            Entity building = Place(new float3(5, 0, 5), quaternion.identity);
            TestGame.RunFrames(3);

            Assert.Equal(new RectInt(4, 3, 2, 4), ECS.Get<OccupiedTilesComponent>(building).OccupiedTiles);
            Assert.Equal(new RectInt(4, 1, 2, 2), BaseWorld.Em.GetComponentData<EntryTilesComponent>(building).EntryRect);
            Assert.False(ECS.Has<BuildingPlacementInitComponent>(building));
            Assert.Equal(BaseWorld.ZoneId, ECS.GetShared<ZoneComponent>(building).Zone);
            Assert.Equal(building, Assert.Single(constructed).BuildingEntity);
            Assert.Equal(FoundationType.Normal, BaseWorld.Em.GetBuffer<MapTerrainData>(world.Zone)[3 * BaseWorld.MAP_SIZE + 4].FoundationType);
            world.AssertNoExceptionFrom("Building");
        }

        /// <summary>
        /// In a new game's base camp, the build menu's clean, relocate and delete buttons, pressed
        /// by their keys, switch base planning to each mode, and pressed again back.
        /// </summary>
        [Fact]
        public void TheBuildMenusModeKeysSwitchBasePlanningToCleanRelocateAndDelete()
        {
            using var game = new PlayedGame();
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);
            TestGame.RunFrames(2);
            var modes = BaseWorld.Heard(FiniteStateEvents<BasePlanningState>.SWITCH);

            foreach (InputAction key in new[] { InputManager.BasePlanning.CleanupMode, InputManager.BasePlanning.RelocateBuilding, InputManager.BasePlanning.DeconstructionMode })
            {
                TripTests.Press(key);
                TestGame.RunFrames(2);
                TripTests.Press(key);
                TestGame.RunFrames(2);
            }

            Assert.Equal(new[] { BasePlanningState.Cleanup, BasePlanningState.Normal, BasePlanningState.BuildingRelocate, BasePlanningState.Normal, BasePlanningState.Deconstruction, BasePlanningState.Normal }, modes);
            // Base planning left from the clean mode: the mode's tooltip goes with the build menu (it reads
            // the mode's state each frame) and is parked in the UI pool's inactive container.
            TripTests.Press(InputManager.BasePlanning.CleanupMode);
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.Normal);
            TestGame.RunFrames(10);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// In a new game's base camp, the build menu's first building, picked by its keys and
        /// turned twice by the rotate key, points its entry past the map's far edge when the mouse
        /// is at the far row; its tiles are priced and checked each frame with nothing read outside
        /// the map.
        /// </summary>
        [Fact]
        public void ABuildingTurnedAtTheMapsFarEdgeIsPricedAndCheckedWithItsEntryPastTheEdge()
        {
            using var game = new PlayedGame();
            Camera camera = Camera.main;
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            camera.transform.position = new Vector3(5f, 20f, 31f);
            Mouse.current.position.SetValue(new Vector2(Screen.width / 2f, Screen.height / 2f));
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.BasePlanning.GetSelectBuildingCategoryAction(1));
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.BasePlanning.GetSelectBuildingAction(1));
            TestGame.RunFrames(3);
            TripTests.Press(InputManager.BasePlanning.RotateClockwise);
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.BasePlanning.RotateClockwise);
            TestGame.RunFrames(5);

            Entity preview = BaseWorld.Em.CreateEntityQuery(typeof(BuildingPreviewComponent), typeof(CalculatedEntryTilesComponent)).GetSingletonEntity();
            Assert.True(ECS.Get<CalculatedEntryTilesComponent>(preview).Value.yMax > BaseWorld.MAP_SIZE);
            PlayedGame.AssertCleanLog();
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.Normal);
        }

        [Theory]
        [InlineData(false, 3, 4, 4, 2)]
        [InlineData(true, 4, 3, 2, 4)]
        public void ATurnedBuildingTurnsItsTilesUnlessItsRotationIsDisabled(bool rotationDisabled, int x, int y, int width, int height)
        {
            using var world = new BaseWorld();
            Entity building = Place(new float3(5, 0, 5), quaternion.RotateY(math.PI / 2));
            if (rotationDisabled)
            {
                ECS.Add(building, new DisableRotationComponent());
            }
            TestGame.RunFrames(2);

            Assert.Equal(new RectInt(x, y, width, height), ECS.Get<OccupiedTilesComponent>(building).OccupiedTiles);
        }
    }
}

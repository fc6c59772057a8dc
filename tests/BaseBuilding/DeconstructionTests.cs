/*
 * Tests of the base planning deconstruction mode. Three tests build a BaseWorld, put a workshop
 * straight into the zone's tile map, and dispatch the mode's START and STOP events around a drag
 * of the place action. They then check the building entity, the map buffer, the events heard and
 * the warehouse. Drag needs a BuildStateComponent singleton that carries a
 * MouseGridPositionComponent, since it writes that component before the press and again before the
 * release. The pad test instead plays a whole new game through real input and reads the warning
 * tooltip that base planning shows.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Singletons;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Deconstruction;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.UI;
using Oblelin.Tests.Combat;
using Oblelin.Tests.Npcs;
using Oblelin.Tests.SaveLoad;
using TMPro;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class DeconstructionTests
    {
        /// <summary>
        /// The config is looked up again in the shipped database on each access; the removed
        /// event's payload is compared with it.
        /// </summary>
        private static BuildingConfig Workshop => BaseWorld.Config<BuildingConfig>(12, 1);

        /// <summary>
        /// A workshop standing on the 2x2 tiles at (4,4), as placement leaves it.
        /// </summary>
        private static Entity PlacedWorkshop(Entity zone)
        {
            Entity building = Workshop.CreateEntity();
            // The zone component ties the building to the current zone, and the occupied rectangle
            // covers the same 2x2 cells that are written into the map below.
            BaseWorld.Em.AddSharedComponentData(building, new ZoneComponent { Zone = BaseWorld.ZoneId });
            BaseWorld.Em.AddComponentData(building, new OccupiedTilesComponent { OccupiedTiles = new RectInt(4, 4, 2, 2) });
            BaseWorld.Em.AddComponentObject(building, new UnityInstanceComponent { Instance = new GameObject("Workshop") });
            DynamicBuffer<MapEntityData> tiles = BaseWorld.Em.GetBuffer<MapEntityData>(zone);
            // Each map index is the first coordinate times MAP_SIZE plus the second: 4*32+4=132,
            // 133, 164 and 165, the four cells of RectInt(4, 4, 2, 2).
            foreach (int tile in new[] { 4 * BaseWorld.MAP_SIZE + 4, 4 * BaseWorld.MAP_SIZE + 5, 5 * BaseWorld.MAP_SIZE + 4, 5 * BaseWorld.MAP_SIZE + 5 })
            {
                tiles[tile] = new MapEntityData { Value = building };
            }
            // One frame runs so that the world's systems see the new building before the test
            // acts.
            TestGame.RunFrames(1);
            return building;
        }

        /// <summary>
        /// The player presses the place button over one grid cell and releases it over another.
        /// </summary>
        private static void Drag(int2 from, int2 to)
        {
            InputAction place = InputManager.BasePlanning.PlaceBuilding;
            // The action is enabled by hand because these BaseWorld tests never enter base
            // planning through the build mode key.
            place.Enable();
            Entity state = ECS.EntityManager.CreateEntityQuery(typeof(BuildStateComponent)).GetSingletonEntity();
            // The grid position is set before the press and again before the release, so the press
            // is read over `from` and the release over `to`.
            ECS.Set(state, new MouseGridPositionComponent { FoundationSnappedGridPosition = from, IsMouseOnGrid = true });
            place.SetValue(1f);
            ECS.Set(state, new MouseGridPositionComponent { FoundationSnappedGridPosition = to, IsMouseOnGrid = true });
            place.SetValue(0f);
        }

        [Fact]
        public void DraggingOverABuildingRemovesItFreesItsTilesAndReturnsHalfItsCost()
        {
            using var world = new BaseWorld();
            IStorage warehouse = world.Warehouse();
            Entity building = PlacedWorkshop(world.Zone);
            // The listeners are added before the mode starts; the first records the entity given
            // before removal, and the second records the config given after it.
            var removing = BaseWorld.Heard(BuildingEvents.ON_BEFORE_REMOVED);
            var removed = BaseWorld.Heard(BuildingEvents.REMOVED);

            EventBus.Dispatch(DeconstructionEvents.START);
            // `from` and `to` are the same cell, so the drag covers only cell (4,4), which the
            // workshop occupies.
            Drag(new int2(4, 4), new int2(4, 4));
            EventBus.Dispatch(DeconstructionEvents.STOP);
            // Two frames let the removal and the refund take effect before the checks.
            TestGame.RunFrames(2);

            Assert.False(ECS.EntityManager.Exists(building));
            Assert.Equal(new[] { building }, removing);
            Assert.Equal(new EntityConfig[] { Workshop }, removed);
            // Index 133 is one of the workshop's four cells; after the removal it must hold
            // Entity.Null.
            Assert.Equal(Entity.Null, BaseWorld.Em.GetBuffer<MapEntityData>(world.Zone)[4 * BaseWorld.MAP_SIZE + 5].Value);
            // Item (12, 10) in the warehouse: the expected quantity of 2 is what the test name
            // calls half the workshop's cost.
            Assert.Equal(2, warehouse.GetQuantity(new ConfigId { m_high = 12, m_low = 10 }));
        }

        [Fact]
        public void AnUndestructibleBuildingIsKeptAndTheFoundationOfTheCellIsClearedInstead()
        {
            using var world = new BaseWorld();
            IStorage warehouse = world.Warehouse();
            Entity building = PlacedWorkshop(world.Zone);
            // With the tag, the same drag keeps the building; the foundation event must carry the
            // building's rectangle, and no item must reach the warehouse.
            BaseWorld.Em.AddComponent<UndestructibleTagComponent>(building);
            var foundationsRemoved = BaseWorld.Heard(FoundationEvents.ON_REMOVED);

            EventBus.Dispatch(DeconstructionEvents.START);
            Drag(new int2(4, 4), new int2(4, 4));
            EventBus.Dispatch(DeconstructionEvents.STOP);

            Assert.True(BaseWorld.Em.HasComponent<BuildingComponent>(building));
            Assert.Equal(new[] { new RectInt(4, 4, 2, 2) }, foundationsRemoved);
            Assert.Equal(0, warehouse.GetQuantity(new ConfigId { m_high = 12, m_low = 10 }));
        }

        /// <summary>
        /// A new game's player lands the day's ship on the pad built from the build menu: in base
        /// planning, the pad under the pointer is refused in the relocate mode and in the delete
        /// mode, each with its warning's words.
        /// </summary>
        [Fact]
        public void ThePadOfALandedShipIsRefusedToRelocateAndDeleteWithItsWarning()
        {
            using var game = new PlayedGame();
            // The ship lands on the pad built through the build menu, so the pad under the pointer
            // belongs to a landed ship.
            VisitorShipTests.LandTheDaysShip(VisitorShipTests.LandingPad());
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);

            Assert.Equal("This can't be moved", Warning(InputManager.BasePlanning.RelocateBuilding));
            Assert.Equal("This can't be removed", Warning(InputManager.BasePlanning.DeconstructionMode));
            // The log must hold nothing unexpected from the whole played session.
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The mode's key pressed with the pointer off the pad, then the pointer on the pad (built at
        /// (3, 5)): the text of the build menu's warning shown.
        /// </summary>
        private static string Warning(InputAction mode)
        {
            BasePlanningUI menu = UIManager.Instance.CurrentScreen.GetComponentInChildren<BasePlanningUI>();
            // The UI pool maps each live instance to its prefab; Shown keeps the active instances
            // whose prefab is the menu's warning tooltip.
            var pool = (Dictionary<Component, Component>)TestGame.Get(UIPool.Instance, "m_instanceToPrefab");
            Component[] Shown() => pool.Where(pair => pair.Value == (Component)TestGame.Get(menu, "m_warningTooltip") && pair.Key.gameObject.activeInHierarchy).Select(pair => pair.Key).ToArray();
            // The camera is first moved off the pad, and the test waits until no warning is shown,
            // so the warning counted later comes only from the mode's key.
            Camera.main.transform.position = new Vector3(3f, 20f, 15f);
            PlayedGame.RunUntil(() => Shown().Length == 0);
            TripTests.Press(mode);
            // Moving the camera to z=5 brings the pointer over the pad built at (3, 5).
            Camera.main.transform.position = new Vector3(3f, 20f, 5f);
            TestGame.RunFrames(2);
            // Exactly one warning must be shown, and its text is returned for the caller to
            // compare.
            return Assert.Single(Shown()).GetComponentInChildren<TMP_Text>().text;
        }

        [Fact]
        public void AfterStopTheModeIsOffAndADragRemovesNothing()
        {
            using var world = new BaseWorld();
            world.Warehouse();
            Entity building = PlacedWorkshop(world.Zone);
            EventBus.Dispatch(DeconstructionEvents.START);
            EventBus.Dispatch(DeconstructionEvents.STOP);
            Entity state = ECS.EntityManager.CreateEntityQuery(typeof(BuildStateComponent)).GetSingletonEntity();
            // STOP must have taken the deconstruction state off the build state entity.
            Assert.False(BaseWorld.Em.HasComponent<DeconstructionStateComponent>(state));
            // Drag writes this component on the state entity, so the test adds it first.
            BaseWorld.Em.AddComponent<MouseGridPositionComponent>(state);

            Drag(new int2(4, 4), new int2(4, 4));

            // The same one-cell drag that removes the building in the first test leaves it
            // standing once the mode is off.
            Assert.True(BaseWorld.Em.HasComponent<BuildingComponent>(building));
        }
    }
}

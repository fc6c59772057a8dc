/*
 * Checks the resource nodes that a new game's base camp spawns. One test checks that the tree and
 * bush are there, two check what harvesting each one gives and how it grows back over the
 * following nights, and one checks that the build menu's clean mode removes the bush. Each test
 * builds its own PlayedGame, which is disposed at the end of the test. The two internal helpers
 * are shared with other test classes: Nodes finds the node objects, and Interact walks the player
 * to one and triggers it the way the player's input would.
 */
using System.Collections.Generic;
using System.Linq;
using Game.General.Scripts.Player;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Object = UnityEngine.Object;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Harvesting;
using Oblelin.Game;
using Oblelin.Game.ActionPoint;
using Oblelin.Game.Input;
using Oblelin.Tests.Combat;
using Unity.Mathematics;
using UnityEngine.InputSystem;
using Oblelin.Game.Interactions;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Storage;
using Oblelin.Tests.SaveLoad;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Economy
{
    /// <summary>
    /// A new game's base camp, with the resource nodes its zone spawns from the shipped spawn points.
    /// </summary>
    public class HarvestTests
    {
        [Fact]
        public void ANewGamesBaseCampHasItsTreeAndBush()
        {
            using var game = new PlayedGame();

            // This order only matches the asserted names while the tree stands west of the bush,
            // and the later tests rely on the same order, with the tree at index 0 and the bush at
            // index 1.
            List<GameObject> nodes = Nodes();

            Assert.Equal(new[] { "Tree", "Bush" }, nodes.Select(node => node.GetComponent<ResourceNodeController>().Config.name));
            Assert.True(nodes.All(node => node.GetComponentInChildren<InteractableObject>().IsInited));
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void ThePlayerHarvestsTheTreesWoodIntoTheWarehouseLeavingAStumpThatGivesNothingAndRegrowsDaysLater()
        {
            using var game = new PlayedGame();
            GameObject tree = Nodes()[0];
            Entity node = tree.GetComponent<ResourceNodeController>().Entity;
            var collected = EconomyGame.Listen(HarvesterEvents.HARVEST_ITEMS_COLLECTED);

            Interact(tree.GetComponentInChildren<InteractableObject>());

            // Wood() counts all the wood in the warehouse, so the 3 here (and the bush's 2 below)
            // only holds if the warehouse has no wood before the harvest.
            Assert.Equal(3, Wood());
            Assert.Single(collected);
            Assert.True(ECS.EntityManager.HasComponent<StumpStageComponent>(node));
            // The stump and the sapling offer no interaction; the grown tree offers it again.
            TestGame.RunFrames(2);
            Assert.Null(tree.GetComponentInChildren<InteractableObject>());
            // Trace of the regrowth: after the first night the node is still a stump; after the
            // second night it becomes stage 0 growth with no interaction; after the fourth night
            // its interactable is back, so any change to the grow stages moves these day counts.
            EconomyGame.NextDay();
            Assert.True(ECS.EntityManager.HasComponent<StumpStageComponent>(node));
            EconomyGame.NextDay();
            Assert.False(ECS.EntityManager.HasComponent<StumpStageComponent>(node));
            Assert.Equal(0, ECS.EntityManager.GetComponentData<GrowStageComponent>(node).Stage);
            Assert.Null(tree.GetComponentInChildren<InteractableObject>());
            EconomyGame.NextDay();
            EconomyGame.NextDay();
            Assert.True(tree.GetComponentInChildren<InteractableObject>().IsInited);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void HarvestingTheBushStepsItBackAStageThatGrowsBackNextDay()
        {
            using var game = new PlayedGame();
            GameObject bush = Nodes()[1];
            Entity node = bush.GetComponent<ResourceNodeController>().Entity;

            Interact(bush.GetComponentInChildren<InteractableObject>());

            Assert.Equal(2, Wood());
            // Unlike the tree, the bush never becomes a stump: it stays harvestable and only drops
            // to stage 0, which the next night raises to 1.
            Assert.Equal(0, ECS.EntityManager.GetComponentData<GrowStageComponent>(node).Stage);
            Assert.True(ECS.EntityManager.HasComponent<HarvestableComponent>(node));
            EconomyGame.NextDay();
            Assert.Equal(1, ECS.EntityManager.GetComponentData<GrowStageComponent>(node).Stage);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void CleanModeClearsTheBushFromItsTiles()
        {
            using var game = new PlayedGame();
            Entity bush = Nodes()[1].GetComponent<ResourceNodeController>().Entity;
            // The points are read before the build mode opens, so the final check measures only
            // what the clearing cost.
            uint points = ActionPointManager.Instance.CurrentActionPoints;
            // The build-mode key is only pressed once no screen change is in progress.
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);
            TestGame.RunFrames(2);
            // The build menu's clean mode, as its clean button selects it.
            EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Cleanup);
            TestGame.RunFrames(2);
            // The camera looks straight down on the bush's cell, the mouse in the middle of the screen.
            Camera.main.transform.SetPositionAndRotation(new Vector3(4.5f, 20f, 0.5f), Quaternion.Euler(90f, 0f, 0f));
            Mouse.current.position.SetValue(new Vector2(Screen.width / 2f, Screen.height / 2f));
            InputAction click = InputManager.BasePlanning.PlaceBuilding;
            TestGame.RunFrames();

            // A drag over the cell selects it; a click inside it clears it.
            click.SetValue(1f);
            TestGame.RunFrames(2);
            click.SetValue(0f);
            // Press sets the action, runs a frame and resets it, which gives the click that comes
            // after the drag above.
            TripTests.Press(click);
            TestGame.RunFrames(3);

            Assert.False(ECS.EntityManager.Exists(bush));
            var found = new List<Entity>();
            // The query rectangle from (4, 0) to (6, 2) covers the cell under the camera's point
            // at (4.5, 0.5); an empty result means the base camp's resource lookup no longer holds
            // anything there.
            ECS.GetExistingSystem<ResourceSystem>().GetResources(PlayedGame.BaseCamp.Id).QueryData(new float2(4, 0), new float2(6, 2), found);
            Assert.Empty(found);
            // Clearing the bush costs exactly 2 action points.
            Assert.Equal(points - 2, ActionPointManager.Instance.CurrentActionPoints);
            PlayedGame.AssertCleanLog();
        }

        private static int Wood() => InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(EconomyGame.Item("Wood").Id);

        /// <summary>
        /// The player walks up to the interactable, into its trigger, and presses the interact key.
        /// </summary>
        internal static void Interact(InteractableObject interactable)
        {
            GameObject player = GameData.Instance.Player;
            Vector3 way = interactable.transform.position - player.transform.position;
            // Dropping the height keeps the walk level, so its length is the horizontal distance
            // to the interactable, which ends the walk at it and inside its trigger.
            way.y = 0;
            InteractionTests.Walk(player.GetComponent<CharacterController>(), way.normalized, way.magnitude);
            // Checking the selection before the key press makes a walk that falls short fail here,
            // not later as a missing harvest.
            Assert.Same(interactable, player.GetComponent<PlayerInteractionLogic>().SelectedInteractable);
            TripTests.Press(InputManager.General.Interact);
            TestGame.RunFrames(2);
        }

        /// <summary>
        /// The spawned resource nodes' objects, west to east.
        /// </summary>
        internal static List<GameObject> Nodes()
        {
            EntityQuery query = ECS.EntityManager.CreateEntityQuery(typeof(ResourceNodeComponent), typeof(UnityInstanceComponent));
            using NativeArray<Entity> entities = query.ToEntityArray(Allocator.Temp);
            // ToList builds the list before the using statement disposes the temporary array, so
            // the returned objects do not depend on that array.
            return entities.Select(entity => ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(entity).Instance).OrderBy(node => node.transform.position.x).ToList();
        }
    }
}

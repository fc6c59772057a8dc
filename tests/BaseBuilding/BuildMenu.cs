using System.Linq;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player;
using Oblelin.Tests.Combat;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    /// <summary>
    /// What the player does in the base camp of a new game to put up a building of the shipped
    /// build menu and reach its console.
    /// </summary>
    internal static class BuildMenu
    {
        /// <summary>
        /// The build mode key opens base planning; the keys of the category and of the building
        /// (counted from 1, as the menu's buttons are bound) pick it; the mouse points at the
        /// world point (x, z) from the main camera straight above it, and the place key puts the
        /// building there. Runs until the construction site is gone and the building stands, then
        /// leaves base planning; returns the building.
        /// </summary>
        public static Entity Build(int category, int building, float x, float z)
        {
            Camera camera = Camera.main;
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            camera.transform.position = new Vector3(x, 20f, z);
            Mouse.current.position.SetValue(new Vector2(Screen.width / 2f, Screen.height / 2f));
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.BasePlanning.GetSelectBuildingCategoryAction(category));
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.BasePlanning.GetSelectBuildingAction(building));
            TestGame.RunFrames(3);
            var constructed = new List<BuildingConstructData>();
            EventBus.AddListener(BuildingEvents.ON_CONSTRUCTED, constructed.Add);
            TripTests.Press(InputManager.BasePlanning.PlaceBuilding);
            PlayedGame.RunUntil(() => constructed.Count > 0);
            Entity placed = Assert.Single(constructed).BuildingEntity;
            PlayedGame.RunUntil(() => ECS.HasObject<UnityInstanceComponent>(placed) && !ECS.HasObject<ConstructionSiteComponent>(placed));
            Assert.True(ECS.HasObject<UnityInstanceComponent>(placed), "the building was not spawned");
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.Normal);
            TestGame.RunFrames(2);
            return placed;
        }

        /// <summary>
        /// The day ends as the end of the day's report moves on to the next, and the frames its
        /// daily systems take run.
        /// </summary>
        public static void NextDay()
        {
            ECS.GetExistingSystem<Oblelin.Game.Phase.DaySystem>().NextDay();
            TestGame.RunFrames(6);
        }

        /// <summary>
        /// The console of the building whose add-on object carries an executor of the type: the
        /// new game's player walks into its trigger (and so into the building's roof trigger that
        /// makes its consoles interactable), finds it selected and its requirements (the building's
        /// link to the headquarters, its energy) met, and presses the interact key; runs until its
        /// interaction started.
        /// </summary>
        public static T Interact<T>(Entity building) where T : BuildingConsoleInteractionExecutor
        {
            T executor = ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(building).AsNativeArray().ToArray()
                .Select(slot => ECS.GetObject<UnityInstanceComponent>(slot.AddOnEntity).Instance.GetComponentInChildren<T>())
                .First(console => console != null);
            var interactable = executor.GetComponent<InteractableObject>();
            Economy.InteractionTests.WalkUpTo(interactable);
            Assert.True(interactable.CanExecute, string.Join(", ", interactable.UnmetRequirements.Select(r => r.RequirementType)));
            var started = new List<InteractableObject>();
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, started.Add);
            // The screens are still, as the player sees them: a console's screen is refused while
            // one is moving (the HUD set again on leaving base planning, a day's report popped).
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);
            TripTests.Press(InputManager.General.Interact);
            PlayedGame.RunUntil(() => started.Contains(interactable));
            return executor;
        }

        /// <summary>
        /// The console's window closed as the player closes it; runs until the window is gone and
        /// the console's interaction ended.
        /// </summary>
        public static void Close(BuildingConsoleInteractionExecutor console, UIModalWindow window)
        {
            bool finished = false;
            console.OnFinished += () => finished = true;
            Hud.Close(window, () => finished);
        }
    }
}

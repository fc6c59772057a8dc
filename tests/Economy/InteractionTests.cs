using System.Collections.Generic;
using Game.General.Scripts.New_Interactions;
using Game.General.Scripts.Player;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Fishing;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Tests.Combat;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Economy
{
    public class InteractionTests
    {
        /// <summary>
        /// A new game's player in the base camp, and the scene's fishing spot ahead of it, which the
        /// story has opened: walking into the spot's trigger selects it (its prompt), walking out drops it,
        /// and the interact key pressed inside starts its interaction.
        /// </summary>
        [Fact]
        public void ThePlayerWalkingIntoAnInteractablesTriggerIsPromptedAndItsInteractKeyStartsIt()
        {
            using var game = new PlayedGame();
            Assert.True(GameData.Instance.TryGetPlayer(out var player));
            var controller = player.GetComponent<CharacterController>();
            var interaction = player.GetComponent<PlayerInteractionLogic>();
            var interactable = Object.FindObjectOfType<FishingInteractionExecutor>().GetComponent<InteractableObject>();
            var started = new List<InteractableObject>();
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, started.Add);

            Walk(controller, Vector3.forward, 5);
            Assert.Same(interactable, interaction.SelectedInteractable);
            Assert.Equal(InteractionViewState.Selected, interactable.ViewState);

            Walk(controller, Vector3.back, 5);
            Assert.Null(interaction.SelectedInteractable);
            Assert.Equal(InteractionViewState.OutOfRange, interactable.ViewState);
            Assert.Empty(started);

            Walk(controller, Vector3.forward, 5);
            TripTests.Press(InputManager.General.Interact);
            TestGame.RunFrames(2);
            Assert.Equal(new[] { interactable }, started);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The new game's player walks straight up to the interactable, which its interaction logic
        /// then holds selected.
        /// </summary>
        internal static void WalkUpTo(InteractableObject interactable)
        {
            GameObject player = GameData.Instance.Player;
            Vector3 ahead = interactable.transform.position - player.transform.position;
            Walk(player.GetComponent<CharacterController>(), ahead.normalized, ahead.magnitude);
            Assert.Same(interactable, player.GetComponent<PlayerInteractionLogic>().SelectedInteractable);
        }

        /// <summary>
        /// The player's character controller moved a step a frame, as the walk's root motion moves it.
        /// </summary>
        internal static void Walk(CharacterController controller, Vector3 direction, float distance)
        {
            for (float walked = 0; walked < distance; walked += 0.1f)
            {
                controller.Move(direction * 0.1f);
                TestGame.RunFrames();
            }
            TestGame.RunFrames(2);
        }
    }
}

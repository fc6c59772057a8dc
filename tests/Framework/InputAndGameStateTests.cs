/*
 * Tests of the game state manager and the input manager, each run inside a FrameworkScope whose UI
 * is set up first. State changes are recorded through scope.Record, so the tests can read which
 * state each change left and which it entered. Binding changes are undone through scope.Undo,
 * which resets the keys (and, where they were saved, saves the defaults again) when the scope is
 * disposed, even if an assert fails. The Binding helper turns an action's first binding into the
 * input manager's own binding object by its id.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Oblelin.Tests.Framework
{
    /// <summary>
    /// Works on the shared InputManager and GameStateManager instances, so each test restores what
    /// it changes before it ends.
    /// </summary>
    public class InputAndGameStateTests
    {
        /// <summary>
        /// A zone's load resets the state, its data stage switches to the zone's default state;
        /// each state enables its own input maps, Back goes to the state the last one returns to;
        /// the change tells the state left.
        /// </summary>
        [Fact]
        public void EachStateEnablesItsInputMapsAndBackReturns()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            // Filled by every StateChange event dispatched while the scope lives; the last entry
            // is the most recent change.
            List<GameStateChangeData> changes = scope.Record(GameStateEvents.StateChange);
            var zone = ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone);
            GameStateManager states = GameStateManager.Instance;

            // The two zone events are dispatched directly, with default loading parameters, for
            // the start zone named in the game configuration, so the state can be set without
            // loading a scene.
            EventBus.Dispatch(ZoneEvents.ON_BEFORE_ZONE_LOAD, (zone, new ZoneLoadingParameters()));
            EventBus.Dispatch(ZoneEvents.ON_ZONE_DATA_SYSTEM, zone);
            Assert.Equal(GameState.Normal, states.CurrentGameState);
            Assert.True(InputManager.OblelinActions.General.enabled);
            Assert.False(InputManager.OblelinActions.Combat.enabled);

            states.SwitchState(GameState.Combat);
            Assert.True(InputManager.OblelinActions.Combat.enabled);
            // The newest change records Normal as the state that was left.
            Assert.Equal(GameState.Normal, changes[changes.Count - 1].BeforeState);

            states.Back();
            // The return to Normal also sets the HUD as the current screen, so the test waits for
            // the UI manager to finish before checking it.
            FrameworkScope.RunUntil(() => !ui.IsBusy);
            Assert.Equal(GameState.Normal, states.CurrentGameState);
            Assert.Equal(GameState.Combat, changes[changes.Count - 1].BeforeState);
            Assert.False(InputManager.OblelinActions.Combat.enabled);
            // Exactly three changes: the zone's data stage into Normal, then Combat, then Back
            // into Normal; the reset before the load adds no entry.
            Assert.Equal(new[] { GameState.Normal, GameState.Combat, GameState.Normal }, changes.ConvertAll(c => c.AfterState));
            Assert.IsType<Oblelin.Game.UI.MainHUD>(ui.CurrentScreen);
        }

        [Fact]
        public void ACancelOnlyUIKeepsOnlyTheCancelAction()
        {
            using var scope = new FrameworkScope();
            scope.UI();
            // The same object is passed to turn the cancel-only mode on and off, tying both calls
            // to one request.
            var context = new object();

            InputManager.Instance.SetUICancelOnly(context, true);
            Assert.True(InputManager.UI.Cancel.enabled);
            Assert.False(InputManager.UI.Submit.enabled);

            InputManager.Instance.SetUICancelOnly(context, false);
            Assert.True(InputManager.UI.Submit.enabled);
        }

        /// <summary>
        /// A key another rebindable action holds is offered as a swap; a key two others hold is
        /// refused.
        /// </summary>
        [Fact]
        public void AKeyOfOneOtherActionSwapsAndAKeyOfTwoIsRefused()
        {
            using var scope = new FrameworkScope();
            scope.UI();
            scope.Undo(() => InputManager.ResetMappingToDefault());
            List<InputEvents.InputReboundPair> rebound = scope.Record(InputEvents.INPUT_REBOUND);
            OblelinInputBinding interact = Binding(InputManager.General.Interact), roll = Binding(InputManager.General.Roll);

            // Space is Roll's default key, so Interact now shares it with exactly one other
            // action; Interact's own default is E.
            InputManager.General.Interact.ApplyBindingOverride(0, "<Keyboard>/space");
            Assert.True(InputManager.TryCheckBindingAvailability(interact, out OblelinInputBinding? other));
            Assert.Equal(roll.Guid, other.Value.Guid);
            InputManager.SwapDuplicateBindings(other.Value, "<Keyboard>/e");
            Assert.Equal("<Keyboard>/e", roll.EffectivePath);
            // The swap raises exactly one rebound event, and it names Roll's binding.
            Assert.Equal(roll.Guid, Assert.Single(rebound).OblelinInputBindingGuid);
            Assert.True(InputManager.AreBindingsNotAllDefault());

            // After the swap Roll holds E; with TrackNewQuest on E too, E is held by two other
            // actions, so no swap is offered.
            InputManager.General.TrackNewQuest.ApplyBindingOverride(0, "<Keyboard>/e");
            InputManager.General.Interact.ApplyBindingOverride(0, "<Keyboard>/e");
            Assert.False(InputManager.TryCheckBindingAvailability(interact, out _));
        }

        /// <summary>
        /// Saved keys come back in the next session's input manager; a key outside the allowed ones
        /// is not kept.
        /// </summary>
        [Fact]
        public void SavedKeysAreLoadedByTheNextInputManager()
        {
            using var scope = new FrameworkScope();
            scope.UI();
            scope.Undo(() =>
            {
                InputManager.ResetMappingToDefault();
                InputManager.SaveMapping();
            });
            InputManager.General.Interact.ApplyBindingOverride(0, "<Keyboard>/f");
            InputManager.General.Roll.ApplyBindingOverride(0, "<Keyboard>/x");
            InputManager.SaveMapping();
            // Resetting after the save means F can only come back from the saved file, not from
            // the live bindings.
            InputManager.ResetMappingToDefault();
            Object.Destroy(InputManager.Instance);
            // Unity destroys objects at the end of a frame, so a frame runs before the next
            // manager is created.
            TestGame.RunFrames();

            var next = new GameObject("Input").AddComponent<InputManager>();
            scope.Undo(() => Object.Destroy(next.gameObject));

            Assert.Equal("<Keyboard>/f", Binding(InputManager.General.Interact).EffectivePath);
            // X is not one of the allowed keys, so Roll falls back to its default, Space.
            Assert.Equal("<Keyboard>/space", Binding(InputManager.General.Roll).EffectivePath);
        }

        /// <summary>
        /// Fails the test when the action's first binding has no matching input manager binding.
        /// </summary>
        private static OblelinInputBinding Binding(InputAction action)
        {
            Assert.True(InputManager.Instance.TryGetBinding(action.bindings[0].id, out OblelinInputBinding binding));
            return binding;
        }
    }
}

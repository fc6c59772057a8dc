/*
 * The main gameplay HUD screen. It turns game state into custom UI event masks that child widgets
 * use to lock or show themselves: combat, base planning, normal, dialog, base zone and fishing
 * each map to one of Custom0 to Custom5. It also registers shortcuts that open the overview menu,
 * toggle build mode or open the world map. Each shortcut is gated by checks for combat, unlock
 * configs and being in the base-camp zone. Opening any of these screens first leaves build mode.
 * While enabled, it follows state and zone changes, and switches input to UI-only for modal
 * windows it owns, except inventory windows.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using Oblelin.Game;
using Oblelin.Game.App;
using Oblelin.Game.Storage;
using Oblelin.Game.Input;
using Oblelin.Game.Cutscene;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Skill;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace Oblelin.Game.UI {
    public class MainHUD : UIScreen, IUICustomEventProvider {
        [SerializeField] private UIObjectUnlockConfig m_buildModeLock;
        [SerializeField] private UIObjectUnlockConfig m_overviewLock;


        /// <summary>
        /// Each value aliases a UIEventMask custom bit dispatched below. For example, IsBaseZone =
        /// Custom4 is sent from OnEnable and OnZoneChanged.
        /// </summary>
        private enum State {
            //lock area
            Combat = UIEventMask.Custom0,
            BasePlanning = UIEventMask.Custom1,
            Normal = UIEventMask.Custom2,
            IsDialog = UIEventMask.Custom3,
            IsBaseZone = UIEventMask.Custom4,
            IsFishing = UIEventMask.Custom5,
            // For any addtional state, DO NOT use the UIEventMask.member to avoid collision
        }

        public Type AdditionalEvents {
            get { return typeof(State); }
        }

        /// <summary>
        /// Replays the current state transition with instant set to true, so the HUD opens already
        /// in the right state without animating into it.
        /// </summary>
        protected override void OnOpen() {
            OnStateChange(new GameStateChangeData {
                BeforeState = MonoSingleton<GameStateManager>.Instance.PreviousState,
                AfterState = MonoSingleton<GameStateManager>.Instance.CurrentGameState
            }, true);
        }

        protected override void OnCancel() {
            // The cancel input opens the pause menu only when no cutscene is active.
            if (!CutsceneLogic.HasActiveCutscenes) {
                UIManager.Instance.TryPush<PauseMenuUI>();
            }
        }

        protected override void RegisterShortcuts() {
            AddShortcut(InputManager.UI.QuestOverviewUI, IsOverviewAvailable,
                delegate { OpenOverviewScreen(OverviewMenuUI.Category.Quest); });
            AddShortcut(InputManager.UI.Promotion, IsOverviewAvailable,
                () => OpenOverviewScreen(OverviewMenuUI.Category.Promotion));
            AddShortcut(InputManager.UI.BuildMode, IsBuildModeAvailable, ToggleBuildMode);
            AddShortcut(InputManager.UI.Handbook, IsOverviewAvailable,
                () => OpenOverviewScreen(OverviewMenuUI.Category.Handbook));
            AddShortcut(InputManager.UI.Overview, IsOverviewAvailable,
                () => OpenOverviewScreen(OverviewMenuUI.Category.Overview));
            AddShortcut(InputManager.UI.Character, IsOverviewAvailable,
                () => OpenOverviewScreen(OverviewMenuUI.Category.Character, OverviewMainUI.TabIndex.Overview));
            AddShortcut(InputManager.UI.SkillTree, IsOverviewAvailable,
                () => OpenOverviewScreen(OverviewMenuUI.Category.Character, OverviewMainUI.TabIndex.SkillTree));
            AddShortcut(InputManager.UI.Loadout, IsOverviewAvailable,
                () => OpenOverviewScreen(OverviewMenuUI.Category.Character, OverviewMainUI.TabIndex.Loadout));
            AddShortcut(InputManager.UI.WorldMap, IsWorldMapAvailable, OpenWorldMap);
        }

        



        private void OpenWorldMap() {
            LeaveBuildMode();
            UIManager.Instance.TryPush<Game.UI.WorldMap.WorldMapUI>(TransitionType.HideInstant, (window) => { window.OnScreenOpen(); });
        }
        private bool IsWorldMapAvailable() {
            // The world map needs the base zone, no combat, and an unlocked WorldMap console type.
            return IsBaseZone() && IsNotCombat() &&
                   Singleton<GameData>.Instance.IsConsoleTypeUnlocked(BuildingConsoleType.WorldMap);
        }

        /// <summary>
        /// Toggles between Normal and BasePlanning; from BasePlanning it calls Back on the state
        /// manager. In any other state, such as Combat, nothing happens.
        /// </summary>
        private void ToggleBuildMode() {
            GameState currentState = MonoSingleton<GameStateManager>.Instance.CurrentGameState;
            if (currentState == GameState.Normal) {
                MonoSingleton<GameStateManager>.Instance.SwitchState(GameState.BasePlanning);
            }
            else if (currentState == GameState.BasePlanning) {
                MonoSingleton<GameStateManager>.Instance.Back();
            }
        }

        private void LeaveBuildMode() {
            if (MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.BasePlanning) {
                MonoSingleton<GameStateManager>.Instance.Back();
            }
        }

        private bool IsNotCombat() {
            return !GameStateManager.IsCurrent(GameState.Combat);
        }

        private bool IsNormalGameState() {
            return GameStateManager.IsCurrent(GameState.Normal);
        }

        private bool IsBaseZone() {
            var zone = Singleton<ZoneManager>.Instance.CurrentZone;
            // Compares the current zone's Id with the configured base-camp zone; the
            // null-conditional avoids dereferencing a missing zone.
            return zone?.Id == SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone;
        }

        private bool IsOverviewAvailable() {
            return IsNotCombat() && m_overviewLock.IsUnlocked();
        }

        private bool IsBuildModeAvailable() {
            return IsBaseZone() && IsNotCombat() && m_buildModeLock.IsUnlocked();
        }

        private void OpenOverviewScreen(OverviewMenuUI.Category category) {
            LeaveBuildMode();
            // The category is selected in the push callback, once the menu has been pushed.
            UIManager.Instance.TryPush<OverviewMenuUI>(TransitionType.ShowInstant,
                (OverviewMenuUI menu) => menu.Select(category));
        }

        private void OpenOverviewScreen(OverviewMenuUI.Category category,
            OverviewMainUI.TabIndex characterPanelIndex) {
            LeaveBuildMode();
            UIManager.Instance.TryPush<OverviewMenuUI>(TransitionType.ShowInstant,
                (OverviewMenuUI menu) => menu.OpenCharacterPanel(characterPanelIndex));
        }

        private void OnEnable() {
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange,
                OnStateChange);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneChanged);

            // These are static events, so every subscription here needs the matching removal in
            // OnDisable.
            ModalWindowContainer.OnWindowAdded += OnWindowAdded;
            ModalWindowContainer.OnWindowRemoved += OnWindowRemoved;

            m_dispatcher.Dispatch(UIEventMask.Custom4, IsBaseZone());
        }

        private void OnDisable() {
            // Unsubscribed before the quitting check, so the static events lose these handlers
            // even during application quit.
            ModalWindowContainer.OnWindowAdded -= OnWindowAdded;
            ModalWindowContainer.OnWindowRemoved -= OnWindowRemoved;

            // While the application is quitting, listener removal, the planning-state restore and
            // the dialog reset below are all skipped.
            if (AppHelper.Quitting) {
                return;
            }

            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange,
                OnStateChange);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneChanged);

            //restore camera control when leaving mainhud
            if (MonoSingleton<GameStateManager>.Instance != null &&
                MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.BasePlanning &&
                !UIManager.IsCurrent<FeedbackUI>()) {
                MonoSingleton<GameStateManager>.Instance.Back();
            }

            SetDialogMode(false);
        }


        private void OnZoneChanged(Zone zone) {
            m_dispatcher.Dispatch(UIEventMask.Custom4, IsBaseZone());
        }

        private void OnWindowAdded(ModalWindowContainer container, UIModalWindow window) {
            // Only windows in containers owned by this screen switch input to UI-only; inventory
            // windows leave gameplay input as it is.
            if (container.OwnerScreen == this) {
                if (!(window is InventoryWindowUI)) {
                    MonoSingleton<InputManager>.Instance.SetOnlyUI(window, true);
                }
            }
        }

        private void OnWindowRemoved(ModalWindowContainer container, UIModalWindow window) {
            if (container.OwnerScreen == this) {
                if (!(window is InventoryWindowUI)) {
                    MonoSingleton<InputManager>.Instance.SetOnlyUI(window, false);
                }
            }
        }

        /// <summary>
        /// Event-driven changes are not instant, so the widgets animate into the new state.
        /// </summary>
        private void OnStateChange(GameStateChangeData stateChange) {
            OnStateChange(stateChange, false);
        }

        private void OnStateChange(GameStateChangeData stateChange, bool instant) {
            // At most one of these three masks is true. Entering Combat sends Custom2 false,
            // Custom1 false and Custom0 true; any other state sends all three false.
            m_dispatcher.Dispatch(UIEventMask.Custom2, stateChange.AfterState == GameState.Normal, instant);
            m_dispatcher.Dispatch(UIEventMask.Custom1, stateChange.AfterState == GameState.BasePlanning, instant);
            m_dispatcher.Dispatch(UIEventMask.Custom0, stateChange.AfterState == GameState.Combat, instant);

            // if we enter the camera mode, we hide the unwanted windows. e.g. dialog window
            if (stateChange.AfterState == GameState.BasePlanning && ModalWindowContainer.CurrentContainer != null) {
                // Iterates a copy, so removing windows cannot disturb the enumeration of
                // ActivatedWindows.
                foreach (var w in new List<UIModalWindow>(ModalWindowContainer.CurrentContainer.ActivatedWindows)) {
                    if (!(w is InventoryWindowUI)) {
                        ModalWindowContainer.RemoveWindowFromCurrentContainer(w, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the IsDialog mask (Custom3); OnDisable resets it to false.
        /// </summary>
        public void SetDialogMode(bool enabled) {
            m_dispatcher.Dispatch(UIEventMask.Custom3, enabled);
        }

        internal override void OnScreenStackChanged() {
            base.OnScreenStackChanged();

            // Sets the fishing mask when FishingUI becomes the current screen; OnCurrent clears it
            // when the HUD is current again.
            if (UIManager.IsCurrent<FishingUI>()) {
                m_dispatcher.Dispatch(UIEventMask.Custom5, true);
            }
        }

        public override void OnCurrent() {
            base.OnCurrent();
            //fishing UI will have own event while it.
            m_dispatcher.Dispatch(UIEventMask.Custom5, false);
        }
    }
}

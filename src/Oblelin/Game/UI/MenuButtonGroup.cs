using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Menu bar toggles for build mode and inventory plus an overview button; toggle state is kept
    /// in sync with game state and modal window events.
    /// </summary>
    public class MenuButtonGroup : UIWidget
    {
        [SerializeField] private OblelinToggle m_buildToggle;
        [SerializeField] private OblelinToggle m_inventoryToggle;
        [SerializeField] private OblelinButton m_overviewButton;

        UIScreen m_owner = null;

        /// <summary>
        /// Called on every enable so toggles reflect state that may have changed while this widget
        /// was disabled.
        /// </summary>
        void InitButtonsState()
        {
            m_owner = GetComponentInParent<UIScreen>();

            // make sure this is in sync with inventory toggle

            m_inventoryToggle.SetValueWithoutNotify(
                ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>(), force: true);

            // The toggle is on only while the game is in BasePlanning, so it tracks state changes
            // made elsewhere.
            m_buildToggle.SetValueWithoutNotify(MonoSingleton<GameStateManager>.Instance.CurrentGameState
                                                == GameState.BasePlanning, force: true);
        }

        /// <summary>
        /// Registered on both toggles; returning false rejects the change, so the toggles only
        /// respond while the owning screen is the current UI screen.
        /// </summary>
        bool ToggleValidator(OblelinToggle self, bool isOn)
        {
            // if the current scrren is not us, reject the toggling
            if (UIManager.Instance.CurrentScreen != m_owner)
            {
                return false;
            }

            return true;
        }

        void OnOverviewButtonClicked()
        {
            UIManager.Instance.TryPush<OverviewMenuUI>(TransitionType.ShowInstant, 
                menu => menu.Select(OverviewMenuUI.Category.Overview, instant: false));
        }


        /// <summary>
        /// Checking the container first keeps a repeated event from adding a second window or
        /// removing one that is already gone.
        /// </summary>
        void OnInventoryToggleValueChanged(bool toggleValue)
        {
            // open InventoryWindow modal window
            if (toggleValue && !ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>())
            {
                ModalWindowContainer.AddWindowToCurrentContainer<InventoryWindowUI>();
            }
            // toggle is off, but we're still showing the window
            else if (!toggleValue && ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>())
            {
                ModalWindowContainer.RemoveWindowFromCurrentContainer<InventoryWindowUI>();
            }
        }

        /// <summary>
        /// Turning the toggle off only calls Back while still in BasePlanning, so the previous
        /// state is not popped twice when the mode was already left.
        /// </summary>
        void OnBuildToggleValueChanged(bool toggleValue)
        {
            // switch to build mode
            if (toggleValue)
            {
                GameStateManager.Instance.SwitchState(GameState.BasePlanning);
            }
            else if (GameStateManager.Instance.CurrentGameState == GameState.BasePlanning)
            {
                GameStateManager.Instance.Back();
            }
        }

        /// <summary>
        /// Non-notifying set, so syncing here does not call OnBuildToggleValueChanged and switch
        /// state again.
        /// </summary>
        void OnGameStateChange(GameStateChangeData changeData)
        {
            // if we left buildmode by other means, sync the toggle to that
            m_buildToggle.SetValueWithoutNotify(changeData.AfterState == GameState.BasePlanning, force: true);
        }

        /// <summary>
        /// State is initialised before listeners are added, so the initial sync does not fire the
        /// change handlers.
        /// </summary>
        void OnEnable()
        {
            InitButtonsState();

            m_buildToggle.OnValueChanged.AddListener(OnBuildToggleValueChanged);
            m_inventoryToggle.OnValueChanged.AddListener(OnInventoryToggleValueChanged);
            m_overviewButton.OnClick.AddListener(OnOverviewButtonClicked);

            m_inventoryToggle.AddValidator(ToggleValidator);
            m_buildToggle.AddValidator(ToggleValidator);

            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);

            EventBus.AddListener<UIModalWindow>(UIEvents.ON_WINDOW_SHOWED, OnUIWindowShowed);
            EventBus.AddListener<UIModalWindow>(UIEvents.ON_WINDOW_HIDDEN, OnUIWindowHidden);
        }

        /// <summary>
        /// Mirrors OnEnable exactly; a listener left behind would keep calling into a disabled
        /// widget.
        /// </summary>
        void OnDisable()
        {
            m_buildToggle.OnValueChanged.RemoveListener(OnBuildToggleValueChanged);
            m_inventoryToggle.OnValueChanged.RemoveListener(OnInventoryToggleValueChanged);
            m_overviewButton.OnClick.RemoveListener(OnOverviewButtonClicked);

            m_inventoryToggle.RemoveValidator(ToggleValidator);
            m_buildToggle.RemoveValidator(ToggleValidator);

            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);

            EventBus.RemoveListener<UIModalWindow>(UIEvents.ON_WINDOW_SHOWED, OnUIWindowShowed);
            EventBus.RemoveListener<UIModalWindow>(UIEvents.ON_WINDOW_HIDDEN, OnUIWindowHidden);
        }

        /// <summary>
        /// Keeps the toggle matching inventory windows opened or closed by other means, without
        /// re-running the open or close logic. A show or hide reports after its task ends, which
        /// can be after the window was closed or reopened again, so the toggle takes the container's
        /// state, as InitButtonsState does.
        /// </summary>
        private void OnUIWindowShowed(UIModalWindow showedWindow)
        {
            if (showedWindow is InventoryWindowUI)
            {
                m_inventoryToggle.SetValueWithoutNotify(ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>(), false);
            }
        }

        private void OnUIWindowHidden(UIModalWindow showedWindow)
        {
            if(showedWindow is InventoryWindowUI)
            {
                m_inventoryToggle.SetValueWithoutNotify(ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>(), false);
            }
        }
    }
}

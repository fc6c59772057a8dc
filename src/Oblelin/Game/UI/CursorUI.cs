using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public class CursorUI : MonoSingleton<CursorUI>, IUIEnumEventProvider<CursorUI.CursorState>
    {
        public enum State
        {
            Default,
            Build,
            Deconstruct,
            Combat,
            CleanUp,
            Relocation,
            CanDrag,
            DraggingItem
        }
        
        [Flags]
        public enum CursorState
        {
            Combat          = 1 << 0,
            BuildMode       = 1 << 1,
            Deconstruct     = 1 << 2,
            CleanUp         = 1 << 3,
            Relocation      = 1 << 4,
            CanDrag         = 1 << 5,
            Dragging        = 1 << 7,
        }

        [SerializeField]
        private UIEventDispatcher  m_dispatcher;

        private CursorView m_currentCursor;

        public UIEventDispatcher LinkedDispatcher
        {
            get { return m_dispatcher; }
        }

        public Vector2 GetCurrentCursorSize()
        {
            if (m_currentCursor != null)
            {
                return m_currentCursor.Size;
            }
            
            return Vector2.zero;
        }

        private void OnEnable()
        {
            //Init state
            CursorView[] cursorViewArray = GetComponentsInChildren<CursorView>();
            foreach (var view in cursorViewArray)
            {
                view.gameObject.SetActive(view == m_currentCursor);
            }

            //Subscribe Event
            m_dispatcher.SetFlag(default(CursorState), true);

            InputSystem.onAfterUpdate += OnUpdate;
            InputManager.UI.Point.performed += OnPoint;

            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            EventBus.AddListener(Game.BaseCamp.BasePlanning.Relocate.RelocateBuildingEvent.RELOCATE_STATE_ENTER, OnRelocateStart);
            EventBus.AddListener(Game.BaseCamp.BasePlanning.Relocate.RelocateBuildingEvent.RELOCATE_STATE_LEAVE, OnRelocateEnd);
            EventBus.AddListener(Game.BaseCamp.BasePlanning.Deconstruction.DeconstructionEvents.START, OnDeconstructStart);
            EventBus.AddListener(Game.BaseCamp.BasePlanning.Deconstruction.DeconstructionEvents.STOP, OnDeconstructStop);
            EventBus.AddListener<Engine.UI.UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnScreenChanged);
            OblelinInputModule.OnDraggableItemEnter += OnDragEnter;
            OblelinInputModule.OnDraggableItemExit += OnDragExit;
            OblelinInputModule.OnDragStart += OnDragStart;
            OblelinInputModule.OnDragEnd += OnDragEnd;
        }

        private void OnDisable()
        {
            InputManager.UI.Point.performed -= OnPoint;
            InputSystem.onAfterUpdate       -= OnUpdate;
            Cursor.visible                  = true;

            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            EventBus.RemoveListener(Game.BaseCamp.BasePlanning.Relocate.RelocateBuildingEvent.RELOCATE_STATE_ENTER, OnRelocateStart);
            EventBus.RemoveListener(Game.BaseCamp.BasePlanning.Relocate.RelocateBuildingEvent.RELOCATE_STATE_LEAVE, OnRelocateEnd);
            EventBus.RemoveListener(Game.BaseCamp.BasePlanning.Deconstruction.DeconstructionEvents.START, OnDeconstructStart);
            EventBus.RemoveListener(Game.BaseCamp.BasePlanning.Deconstruction.DeconstructionEvents.STOP, OnDeconstructStop);
            EventBus.RemoveListener<Engine.UI.UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnScreenChanged);
            OblelinInputModule.OnDraggableItemEnter -= OnDragEnter;
            OblelinInputModule.OnDraggableItemExit -= OnDragExit;
            OblelinInputModule.OnDragStart -= OnDragStart;
            OblelinInputModule.OnDragEnd -= OnDragEnd;
        }

        private void OnPoint(InputAction.CallbackContext ctx)
        {
            var positionScreen = ctx.ReadValue<Vector2>();
            //Hide when mouse outside screen for Editor side bar dock view.
            var mouseInScreen = !(positionScreen.x < 0 || positionScreen.x > Screen.width || positionScreen.y < 0 || positionScreen.y > Screen.height);
            Cursor.visible = !mouseInScreen;
            UIUtility.SetUIElementPosition((RectTransform)transform, positionScreen);
        }

        private void OnUpdate()
        {
            var positionScreen = Mouse.current.position.ReadValue();
            //Hide when mouse outside screen for Editor side bar dock view.
            var mouseInScreen = !(positionScreen.x < 0 || positionScreen.x > Screen.width || positionScreen.y < 0 || positionScreen.y > Screen.height);
            Cursor.visible = !mouseInScreen;
            UIUtility.SetUIElementPosition((RectTransform)transform, positionScreen);
        }

        private void OnScreenChanged(Engine.UI.UIScreen screen)
        {
            if (screen is MainHUD)
                UpdateGameStatePointer(MonoSingleton<GameStateManager>.Instance.CurrentGameState);
            else
                m_dispatcher.DispatchFlag(CursorState.Combat, false);
        }

        private void OnGameStateChanged(GameStateChangeData changeData)
        {
            UpdateGameStatePointer(changeData.AfterState);
        }
        
        private void OnRelocateStart()
        {
            m_dispatcher.DispatchFlag(CursorState.Relocation, true);
        }

        private void OnRelocateEnd()
        {
            m_dispatcher.DispatchFlag(CursorState.Relocation, false);
        }

        private void OnDeconstructStop()
        {
            m_dispatcher.DispatchFlag(CursorState.Deconstruct, false);
        }

        private void OnDeconstructStart()
        {
            m_dispatcher.DispatchFlag(CursorState.Deconstruct, true);
        }

        void OnDragEnter(GameObject target)
        {
            m_dispatcher.DispatchFlag(CursorState.CanDrag, true);
        }

        void OnDragExit(GameObject target)
        {
            m_dispatcher.DispatchFlag(CursorState.CanDrag, false);
        }

        void OnDragStart(GameObject target)
        {
            m_dispatcher.DispatchFlag(CursorState.Dragging, true);
        }

        void OnDragEnd(GameObject target)
        {
            m_dispatcher.DispatchFlag(CursorState.Dragging, false);
        }

        private void UpdateGameStatePointer(GameState currentState)
        {
            m_dispatcher.DispatchFlag(CursorState.Combat, currentState == GameState.Combat);
        }

        public void SetState(CursorState state, bool enable)
        {
            m_dispatcher.DispatchFlag(state, enable);
        }

        public void SetCursor(CursorView cursor)
        {
            if (m_currentCursor != null)
            {
                m_currentCursor.gameObject.SetActive(false);
            }

            m_currentCursor = cursor;
            m_currentCursor.gameObject.SetActive(true);
        }        
    }
}

/*
 * Drives Unity UI event dispatch for one mouse-style pointer from InputManager actions rather than
 * by polling devices. Button, scroll, submit, cancel and navigate events arrive through action
 * callbacks. Process runs each frame to raycast, update hover, begin drags and send drag and
 * potential-drop events. All pointer input shares one PointerEventData, so each callback
 * overwrites its button field and resets it. Press, click and drop decisions read
 * pointerCurrentRaycast and m_RaycastResultCache as the latest Process left them. Static members
 * expose the active instance's state and raise click-nothing, hover and drag events for other
 * code.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class OblelinInputModule : BaseInputModule
    {
        /// <summary>
        /// True as soon as a press lands on an IDragHandler, because pointerDrag is set on press,
        /// before the drag threshold is crossed and before beginDrag is sent.
        /// </summary>
        public static bool IsDragging => 
            EventSystem.current.currentInputModule is OblelinInputModule m 
            && m.GetPointerData().pointerDrag;
        
        public static event Action OnClickNothing;
        public static event Action<GameObject> OnDraggableItemEnter;
        public static event Action<GameObject> OnDraggableItemExit;
        public static event Action<GameObject> OnDragStart;
        public static event Action<GameObject> OnDragEnd;

        /// <summary>
        /// Holds hits from raycasting at the dragged item's centre, so the pointer's own hits in
        /// m_RaycastResultCache stay intact for drops and hover checks.
        /// </summary>
        private readonly List<RaycastResult> m_dragRaycastResultcache = new(20);
        
        private PointerEventData m_pointerData;
        private PointerEventData m_dragPointerData;
        private AxisEventData m_navigationData;
        /// <summary>
        /// The IPotentialDropMoveHandler currently receiving drop-move events, compared each frame
        /// so enter and exit fire only on change.
        /// </summary>
        private GameObject m_potentialDropListener;
        /// <summary>
        /// The DraggableItem object currently hovered, for the enter and exit events.
        /// </summary>
        private GameObject m_draggableItemTarget;
        /// <summary>
        /// Stands in as the hit object whenever a raycast finds nothing, so pointer events and
        /// IsOverUIElement see it instead of null.
        /// </summary>
        public static GameObject DefaultRaycast { get; set; }

        /// <summary>
        /// True between a button's started and canceled callbacks; UpdatePosition needs it before a
        /// drag may begin.
        /// </summary>
        private bool m_pressing;
        private int m_uiLayer;

        private DraggableItem m_draggedItem;
        [SerializeField] private float m_maxPressDistance = 5f;

        protected override void OnEnable()
        {
            base.OnEnable();
            m_uiLayer = LayerMask.NameToLayer("UI");
            m_pressing = false;
            
            // Subscribing to started, performed and canceled lets one handler see press and
            // release; the performed phase only resets the shared data.
            Keyboard.current.onTextInput += OnTextInput;
            InputManager.UI.Cancel.performed += OnCancel;
            InputManager.UI.LeftClick.performed += OnLeftClick;
            InputManager.UI.LeftClick.canceled += OnLeftClick;
            InputManager.UI.LeftClick.started += OnLeftClick;
            InputManager.UI.RightClick.performed += OnRightClick;
            InputManager.UI.RightClick.started += OnRightClick;
            InputManager.UI.RightClick.canceled += OnRightClick;
            InputManager.UI.ScrollWheel.performed += OnScrollWheel;
            InputManager.UI.Submit.performed += OnSubmit;
            InputManager.UI.Navigate.performed += OnNavigate;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // InputManager actions are unsubscribed only while its singleton still exists.
            if (MonoSingleton<InputManager>.Instance)
            {
                InputManager.UI.Cancel.performed -= OnCancel;
                InputManager.UI.LeftClick.performed -= OnLeftClick;
                InputManager.UI.LeftClick.canceled -= OnLeftClick;
                InputManager.UI.LeftClick.started -= OnLeftClick;
                InputManager.UI.RightClick.performed -= OnRightClick;
                InputManager.UI.RightClick.started -= OnRightClick;
                InputManager.UI.RightClick.canceled -= OnRightClick;
                InputManager.UI.ScrollWheel.performed -= OnScrollWheel;
                InputManager.UI.Submit.performed -= OnSubmit;
                InputManager.UI.Navigate.performed -= OnNavigate;
            }
            Keyboard.current.onTextInput -= OnTextInput;
        }

        /// <summary>
        /// Ends the current drag on the active module, raising OnDragEnd and endDrag without
        /// sending any drop.
        /// </summary>
        public static void CancelDrag()
        {
            if (EventSystem.current.currentInputModule is OblelinInputModule m)
            {
                m.EndDrag();
            }
        }

        private PointerEventData GetPointerData()
        {
            // Created once and reused for every button and the scroll wheel.
            m_pointerData ??= new PointerEventData(eventSystem)
            {
                pointerId = -1
            };
            return m_pointerData;
        }
        
        /// <summary>
        /// Always true, so the EventSystem keeps this module active.
        /// </summary>
        public override bool ShouldActivateModule() => true;

        public override void ActivateModule()
        {
            // Keeps the existing selection, falling back to firstSelectedGameObject when nothing
            // is selected.
            var gameObject = eventSystem.currentSelectedGameObject;
            if (gameObject == null)
            {
                gameObject = eventSystem.firstSelectedGameObject;
            }
            eventSystem.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// pointerId is ignored because there is only the one shared pointer.
        /// </summary>
        public override bool IsPointerOverGameObject(int pointerId) => GetPointerData().pointerEnter;

        private void OnCancel(InputAction.CallbackContext context)
        {
            if (IsActive() && context.performed)
            {
                if (eventSystem.currentSelectedGameObject)
                {
                    // Bubbles cancel up from the selection; with no selection it goes to
                    // UIManager's object instead.
                    ExecuteEvents.ExecuteHierarchy(eventSystem.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.cancelHandler);
                    return;
                }

                ExecuteEvents.Execute(UIManager.Instance.gameObject, GetBaseEventData(), ExecuteEvents.cancelHandler);
            }
        }
        
        private void OnLeftClick(InputAction.CallbackContext context)
        {
            if (!IsActive()) return;
            
            var leftData = GetPointerData();

            leftData.button = PointerEventData.InputButton.Left;
            // Reset clears the used state left by earlier handlers on this shared object.
            leftData.Reset();

            if (context.started)
            {
                leftData.pointerPressRaycast = leftData.pointerCurrentRaycast;
                leftData.rawPointerPress = leftData.pointerCurrentRaycast.gameObject;
                // pointerPress becomes the object in the hierarchy that accepted pointerDown, or
                // null when none did.
                leftData.pointerPress = ExecuteEvents.ExecuteHierarchy(leftData.pointerCurrentRaycast.gameObject, leftData, ExecuteEvents.pointerDownHandler);
                // Recorded for the click distance test on release and the drag threshold in
                // UpdatePosition.
                leftData.pressPosition = leftData.position;
                m_pressing = true;
                
                // The nearest IDragHandler up the hierarchy becomes the drag candidate; beginDrag
                // waits until the threshold is crossed.
                leftData.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(leftData.pointerCurrentRaycast.gameObject);
                if (leftData.pointerDrag && leftData.pointerDrag.GetComponent<ScrollRect>())
                {
                    leftData.pointerDrag = null;
                    return; // Scroll handles dragging internally
                }
                if (leftData.pointerDrag)
                {
                    m_draggedItem = leftData.pointerDrag.GetComponent<DraggableItem>();
                }
            }
            else if (context.canceled)
            {
                m_pressing = false;
                
                // A click needs no drag, release over the same raw object and less than
                // m_maxPressDistance of travel; with the default 5, a press at (100,100) released
                // at (103,104) is exactly 5 away and sends no click.
                if (!leftData.dragging
                    && leftData.rawPointerPress == leftData.pointerCurrentRaycast.gameObject 
                    && Vector2.Distance(leftData.position, leftData.pressPosition) < m_maxPressDistance)
                {
                    ExecuteEvents.ExecuteHierarchy(leftData.pointerCurrentRaycast.gameObject, leftData, ExecuteEvents.pointerClickHandler);
                }
                
                if (leftData.pointerPress)
                {
                    ExecuteEvents.Execute(leftData.pointerPress, leftData, ExecuteEvents.pointerUpHandler);
                    leftData.pointerPress = null;
                }
                else
                {
                    // Raised when no handler accepted the press.
                    OnClickNothing?.Invoke();
                }

                if (leftData.pointerDrag != null && leftData.dragging)
                {
                    GameObject rayObject = null;
                    // Takes the first IDropHandler up the hierarchy of the pointer's hits, not the
                    // dragged item's centre hits.
                    for (int i = 0; i < m_RaycastResultCache.Count; ++i)
                    {
                        rayObject = ExecuteEvents.GetEventHandler<IDropHandler>(m_RaycastResultCache[i].gameObject);
                        if (rayObject != null) break;
                    }
                    ExecuteEvents.ExecuteHierarchy(rayObject, leftData, ExecuteEvents.dropHandler);
                }
                    
                // Runs on every release, after drop, so drag state is always cleared.
                EndDrag();
            }
        }

        private void EndDrag()
        {
            var leftData = GetPointerData();
            if (leftData.pointerDrag != null)
            {
                // OnDragEnd is raised before the endDrag handler runs and before pointerDrag is
                // cleared.
                OnDragEnd?.Invoke(leftData.pointerDrag);
                ExecuteEvents.Execute(leftData.pointerDrag, leftData, ExecuteEvents.endDragHandler);
                leftData.pointerDrag = null;
                m_draggedItem = null;
            }
            leftData.dragging = false;
            // Clearing the listener lets the next drag send dropEnter again.
            m_potentialDropListener = null;
        }

        private void OnRightClick(InputAction.CallbackContext context)
        {
            if (!IsActive()) return;
            
            var rightData = GetPointerData();

            rightData.button = PointerEventData.InputButton.Right;
            rightData.Reset();
            
            if (context.started)
            {
                rightData.pointerPressRaycast = rightData.pointerCurrentRaycast;
                rightData.rawPointerPress = rightData.pointerCurrentRaycast.gameObject;
                // pressPosition is not recorded and no drag candidate is set for the right button.
                rightData.pointerPress = ExecuteEvents.ExecuteHierarchy(rightData.pointerCurrentRaycast.gameObject, rightData, ExecuteEvents.pointerDownHandler);
                m_pressing = true;
            }
            else if (context.canceled)
            {
                m_pressing = false;
                if (rightData.pointerPress != null)
                {
                    // The custom right-click goes to whatever is under the pointer at release, but
                    // only if the press was accepted; unlike the left button there is no distance
                    // check.
                    ExecuteEvents.ExecuteHierarchy(rightData.pointerCurrentRaycast.gameObject, rightData, ExecuteCustomEvents.PointerRightClickHandler);
                }
                
                if (rightData.pointerPress)
                {
                    ExecuteEvents.Execute(rightData.pointerPress, rightData, ExecuteEvents.pointerUpHandler);
                    rightData.pointerPress = null;
                }
            }
        }

        private static bool ShouldStartDrag(Vector2 pressPos, Vector2 currentPos, float threshold, bool useDragThreshold)
        {
            if (!useDragThreshold) return true;
            // Compares squared lengths to avoid a square root: with a threshold of 10, moving from
            // (0,0) to (6,8) gives 100 >= 100 and starts the drag.
            return (pressPos - currentPos).sqrMagnitude >= threshold * threshold;
        }

        private void UpdatePosition()
        {
            if (!IsActive()) return;

            var leftData = GetPointerData();
            leftData.position = InputManager.UI.Point.ReadValue<Vector2>();

            // 如果正在按下且当前没有拖拽，尝试开始拖拽
            if (m_pressing && leftData.pointerDrag != null && !leftData.dragging && ShouldStartDrag(leftData.pressPosition, leftData.position, eventSystem.pixelDragThreshold, leftData.useDragThreshold))
            {
                leftData.dragging = true;
                ExecuteEvents.Execute(leftData.pointerDrag, leftData, ExecuteEvents.beginDragHandler);
                // OnDragStart is raised after the beginDrag handler.
                OnDragStart?.Invoke(leftData.pointerDrag);
            }
        }

        private void OnScrollWheel(InputAction.CallbackContext context)
        {
            if (!IsActive()) return;

            var pivotData = GetPointerData();
            pivotData.button = PointerEventData.InputButton.Middle;
            // Middle marks the shared data as scroll input for this dispatch.
            pivotData.Reset();
            
            pivotData.scrollDelta = context.ReadValue<Vector2>();
            // Returns the object that handled the scroll, or null when nothing in the hierarchy
            // did.
            var scrollHandler = ExecuteEvents.ExecuteHierarchy(pivotData.pointerCurrentRaycast.gameObject, pivotData, ExecuteEvents.scrollHandler);
            
            if (scrollHandler != null)
            {
                // Force event exit
                HandlePointerExitAndEnter(pivotData, null);
            }
        }

        private void OnSubmit(InputAction.CallbackContext context)
        {
            if (IsActive() && context.performed && eventSystem.currentSelectedGameObject)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.submitHandler);
            }
        }
        
        private AxisEventData GetNavigationEventData()
        {
            m_navigationData ??= new AxisEventData(eventSystem);
            return m_navigationData;
        }
        
        private MoveDirection GetMovementDirection(Vector2 movement)
        {
            MoveDirection direction = MoveDirection.None;
            // The larger absolute axis wins and ties go vertical: (1,1) gives Up, (-2,1) gives
            // Left and (0,0) gives None.
            if (movement.sqrMagnitude > 0)
            {
                if (Mathf.Abs(movement.x) > Mathf.Abs(movement.y))
                {
                    if (movement.x < 0)
                    {
                        direction = MoveDirection.Left;
                    }
                    else
                    {
                        direction = MoveDirection.Right;
                    }
                }
                else
                {
                    if (movement.y < 0)
                    {
                        direction = MoveDirection.Down;
                    }
                    else
                    {
                        direction = MoveDirection.Up;
                    }
                }
            }

            return direction;
        }

        private void OnNavigate(InputAction.CallbackContext context)
        {
            if (eventSystem.currentSelectedGameObject != null)
            {
                var data = GetBaseEventData();
                // Execute returns true when the selection has an updateSelected handler, and
                // navigation is skipped, so such objects consume navigate input themselves.
                if (ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler))
                {
                    return;
                }
            }

            if (!eventSystem.sendNavigationEvents)
            {
                return;
            }

            var movement = context.ReadValue<Vector2>();
            var dir = GetMovementDirection(movement);

            if (dir != MoveDirection.None)
            {
                var axisEventData = GetNavigationEventData();
                axisEventData.Reset();
                axisEventData.moveDir = dir;
                axisEventData.moveVector = movement;
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            }
        }

        private void ProcessPointerRaycast()
        {
            var leftData = GetPointerData();
            
            var point = InputManager.UI.Point.ReadValue<Vector2>();
            // Delta must be taken before position is overwritten with the new point.
            leftData.delta = point - leftData.position;
            leftData.position = point;
            // 使用缓存列表，避免 GC
            m_RaycastResultCache.Clear();
            eventSystem.RaycastAll(leftData, m_RaycastResultCache);
            // FindFirstRaycast picks the first hit with a gameObject from the raycast-sorted list.
            var raycastResult = FindFirstRaycast(m_RaycastResultCache);
            
            if (!raycastResult.isValid)
            {
                // Every other field stays at its default, so the fallback is not a valid raycast;
                // gameObject may still be null if DefaultRaycast is unset.
                raycastResult = new RaycastResult
                {
                    gameObject = DefaultRaycast
                };
            }
            leftData.pointerCurrentRaycast = raycastResult;
            // Sends pointer enter and exit as the hovered object changes.
            HandlePointerExitAndEnter(leftData, leftData.pointerCurrentRaycast.gameObject);
        }
        
        private void ProcessDrag()
        {
            var currentPointerData = GetPointerData();

            m_dragPointerData ??= new PointerEventData(eventSystem);
            if (currentPointerData.dragging )
            {
                // 检查 m_draggedItem 是否存在，不存在则使用鼠标下的对象
                var list = m_RaycastResultCache;

                if (m_draggedItem)
                {
                    // Drop targets are found under the dragged rect's centre rather than the
                    // cursor when the dragged object carries a DraggableItem.
                    m_dragPointerData.position = m_draggedItem.DraggedRect.GetScreenOffset(UIUtility.UIOffsetType.Center);

                    m_dragRaycastResultcache.Clear();
                    eventSystem.RaycastAll(m_dragPointerData, m_dragRaycastResultcache);
                    list = m_dragRaycastResultcache;
                }
                // 执行拖拽逻辑
                ExecuteEvents.Execute(currentPointerData.pointerDrag, currentPointerData, ExecuteEvents.dragHandler);

                for (int i = 0; i < list.Count; i++)
                {
                    var data = list[i];
                    var dragListener = ExecuteEvents.GetEventHandler<IPotentialDropMoveHandler>(data.gameObject);
                    
                    // A hit without a listener also counts as a change, so the listener is cleared
                    // until a hit with one is found; the new one gets enter before the old one
                    // gets exit.
                    if (m_potentialDropListener != dragListener)
                    {
                        ExecuteEvents.Execute(dragListener, currentPointerData, IDraggableExtensions.dropEnterHandler);
                        ExecuteEvents.Execute(m_potentialDropListener, currentPointerData, IDraggableExtensions.dropExitHandler);
                        m_potentialDropListener = dragListener;
                    }

                    if (dragListener)
                    {
                        break;
                    }
                }
                // Sent every dragged frame to the current listener, which may be null.
                ExecuteEvents.Execute(m_potentialDropListener, currentPointerData, IDraggableExtensions.dropMoveHandler);
            }
        }

        private void HandleDragEnterAndExit()
        {
            GameObject target = null;
            foreach (var result in m_RaycastResultCache)
            {
                GameObject current = result.gameObject;
                // Only an exact member of DraggableObjects counts, not its parents; the first
                // matching hit wins.
                if (DraggableItem.DraggableObjects.Contains(current))
                {
                    target = current;
                    break;
                }
            }

            if (m_draggableItemTarget != target)
            {
                // Exit is raised for the old target before enter for the new one.
                if (m_draggableItemTarget != null)
                {
                    OnDraggableItemExit?.Invoke(m_draggableItemTarget);
                }
                
                m_draggableItemTarget = target;
                
                if (m_draggableItemTarget != null)
                {
                    OnDraggableItemEnter?.Invoke(m_draggableItemTarget);
                }
            }
        }
        
        public override void Process()
        {
            // Raycasting first means the later steps and the next action callbacks see this
            // frame's hover target.
            ProcessPointerRaycast();
            UpdatePosition();
            HandleDragEnterAndExit();
            ProcessDrag();

            // Arrow key presses send updateSelected to the selection.
            if (Keyboard.current.downArrowKey.wasPressedThisFrame
                || Keyboard.current.upArrowKey.wasPressedThisFrame
                || Keyboard.current.leftArrowKey.wasPressedThisFrame
                || Keyboard.current.rightArrowKey.wasPressedThisFrame)
            {
                UpdateSelected();
            }
        }

        private void OnTextInput(char c)
        {
            // Each typed character sends updateSelected, so the selection can react to text input.
            UpdateSelected();
        }

        private void UpdateSelected()
        {
            if (eventSystem.currentSelectedGameObject != null)
            {
                var data = GetBaseEventData();
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            }
        }

        private bool IsOverUIElement_Internal(out GameObject target)
        {
            target = null;
            var rawData = GetPointerData();
            target = rawData.pointerCurrentRaycast.gameObject;
            // Counts only hits on the layer named UI; a DefaultRaycast fallback counts if it sits
            // on that layer.
            return target != null && target.layer == m_uiLayer;
        }

        /// <summary>
        /// Check if the current position is over a ui element
        /// </summary>
        /// <returns>True if we are over a UI element</returns>
        public static bool IsOverUIElement()
        {
            // False when there is no EventSystem or when another input module is active.
            if (EventSystem.current == null)
            {
                return false;
            }
            if (EventSystem.current.currentInputModule is not OblelinInputModule baseInputModule)
            {
                return false;
            }

            return baseInputModule != null && baseInputModule.IsOverUIElement_Internal(out _);
        }

        /// <summary>
        /// Check if the current position is over a ui element
        /// </summary>
        /// <param name="target">The game object that has been hit</param>
        /// <returns>True if we are over a UI element</returns>
        public static bool IsOverUIElement(out GameObject target)
        {
            target = null;
            if (EventSystem.current == null)
            {
                return false;
            }
            if (EventSystem.current.currentInputModule is not OblelinInputModule baseInputModule)
            {
                return false;
            }
            if (baseInputModule == null)
            {
                return false;
            }
            return baseInputModule.IsOverUIElement_Internal(out target);
        }
    }
}

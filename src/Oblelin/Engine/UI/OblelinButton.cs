/*
 * Turns left-button pointer input, submit and scripted presses into click and press-state events
 * for a button. Pointer down and pointer up send the Pressed state to the UIEventDispatcher and
 * fire the down and up events. A click counts only if the button is interactable and was pressed
 * down first. Submit and Press run the click listeners and trigger the press animation, while
 * SimulatePress plays the animation alone.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(NavigationTarget))]
    [RequireComponent(typeof(UIEventDispatcher))]
    public class OblelinButton : OblelinInteractable, ISubmitHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IUIBuiltinEventProvider, IPooled
    {
        [Serializable]
        public class ButtonClickEvent : UnityEvent { }
        [Serializable]
        public class MouseButtonClickEvent : UnityEvent<int> { }

        /// <summary>
        /// Allow for delegates to be called when the button is pressed.
        /// </summary>
        [SerializeField]
        private ButtonClickEvent m_onClick = new ButtonClickEvent();
        [SerializeField]
        private UnityEvent m_onButtonDown = new UnityEvent();
        [SerializeField]
        private UnityEvent m_onButtonUp = new UnityEvent();
        [SerializeField]
        private bool m_selectOnClick;
        /// <summary>
        /// Set by a left-button down and cleared by the matching up; OnPointerClick requires it to
        /// be set.
        /// </summary>
        private bool m_pressed;

        public ButtonClickEvent OnClick { get => m_onClick; }
        public UnityEvent OnButtonDown => m_onButtonDown;
        public UnityEvent OnButtonUp => m_onButtonUp;
        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.Pressed;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Interactable && m_pressed)
            {
                if (eventData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }
                OnPressed();
            }
        }

        /// <summary>
        /// Plays the press animation and then runs the click listeners, whatever the value of
        /// Interactable.
        /// </summary>
        public void Press()
        {
            SimulatePress();
            OnPressed();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_dispatcher.Dispatch(UIEvent.Pressed, true);
            m_pressed = true;
            m_onButtonDown.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            m_dispatcher.Dispatch(UIEvent.Pressed, false);
            // The button takes selection after a release only when m_selectOnClick is set and the
            // button is interactable.
            if (m_selectOnClick && Interactable)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            m_pressed = false;
            m_onButtonUp.Invoke();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            if (Interactable)
            {
                OnPressed();
                DoPressAnimation();
                if (m_selectOnClick)
                {
                    EventSystem.current.SetSelectedGameObject(gameObject);
                }
            }
        }

        /// <summary>
        /// 不触发点击事件，仅触发动画
        /// </summary>
        public void SimulatePress()
        {
            DoPressAnimation();
        }

        private void DoPressAnimation()
        {
            m_dispatcher.Trigger((UIEventMask)UIEvent.Pressed);
        }

        /// <summary>
        /// Clears Pressed and Selected so a disabled button keeps no leftover visual state, and
        /// clears the EventSystem selection if it points at this button.
        /// </summary>
        protected override void OnDisable()
        {
            m_dispatcher.Dispatch(UIEvent.Pressed, false);
            m_dispatcher.Dispatch(UIEvent.Selected, false);
            if (UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }
        }

        protected virtual void OnPressed()
        {
            m_onClick.Invoke();
        }

        /// <summary>
        /// Runs when the button is pooled. Only the click listeners are removed; the down and up
        /// events keep theirs.
        /// </summary>
        public void OnStore()
        {
            m_onClick.RemoveAllListeners();
        }
    }
}

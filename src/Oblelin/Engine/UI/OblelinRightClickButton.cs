/*
 * A button that reacts to the right mouse button: a right press and release set and clear Pressed
 * on its dispatcher, and a right click invokes the click event if the button and its CanvasGroups
 * allow interaction. SimulatePress plays only the press visual, setting Pressed and clearing it
 * after m_buttonPressDuration seconds through a coroutine. Disabling clears Pressed and removes
 * EventSystem selection if it is on this object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    [RequireComponent(typeof(NavigationTarget))]
    public class OblelinRightClickButton : OblelinInteractable, IPointerRightClickHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IUIBuiltinEventProvider, IUIEventProvider
    {
        [SerializeField]
        private float m_buttonPressDuration = 0.1f;
        [SerializeField]
        private OblelinButton.ButtonClickEvent m_onClick = new OblelinButton.ButtonClickEvent();

        private Coroutine m_coroutine;

        public OblelinButton.ButtonClickEvent OnClick => m_onClick;
        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.Pressed;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Right)
            {
                return;
            }
            m_dispatcher.Dispatch(UIEvent.Pressed, true);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Right)
            {
                return;
            }
            m_dispatcher.Dispatch(UIEvent.Pressed, false);
        }
        public void OnPointerRightClick(PointerEventData eventData)
        {
            // Checks the CanvasGroups again at click time, on top of the Interactable flag.
            if (!Interactable || !GroupsAllowInteraction() || eventData.button != PointerEventData.InputButton.Right)
            {
                return;
            }
            m_onClick.Invoke();
        }
        /// <summary>
        /// Only enabled, non-interactable groups block the click, so a disabled group never does;
        /// the walk stops after a level that has a group with ignoreParentGroups.
        /// </summary>
        private bool GroupsAllowInteraction()
        {
            Transform t = transform;
            while (t != null)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        stop = true;
                    }
                }
                if (stop)
                {
                    break;
                }
                t = t.parent;
            }
            return true;
        }
        public void SimulatePress()
        {
            DoPressAnimation();
        }
        /// <summary>
        /// A repeated press restarts the coroutine, so the release delay counts from the latest
        /// press; WaitForSeconds uses scaled time, so it stalls while Time.timeScale is 0.
        /// </summary>
        private void DoPressAnimation()
        {
            m_dispatcher.Dispatch(UIEvent.Pressed, true);
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
            m_coroutine = StartCoroutine(FinishSubmit());
        }
        private IEnumerator FinishSubmit()
        {
            yield return new WaitForSeconds(m_buttonPressDuration);
            m_dispatcher.Dispatch(UIEvent.Pressed, false);
        }

        protected override void OnDisable()
        {
            m_dispatcher.Dispatch(UIEvent.Pressed, false);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}

/*
 * Drives a fill image that shows how far a hold on an input action has progressed. Setup moves the
 * started and canceled subscriptions to the new action, and a started event from a HoldInteraction
 * starts the timer. While the hold lasts, Update maps the elapsed time onto the range from
 * m_startFill to m_endFill. A cancel drops the fill to zero, and disabling the component
 * unsubscribes and hides the image.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ControlTipHoldUI : MonoBehaviour
    {
        [SerializeField] private Image m_fill = null;

        [SerializeField, Range(0f, 1f)] private float m_startFill = 0.25f;
        [SerializeField, Range(0f, 1f)] private float m_endFill = 1f;

        private bool m_holding = false;

        private float m_timer = 0;
        private float m_maxTime = 0;

        private InputAction m_action = null;

        public void Setup(InputAction action)
        {
            UnBind();
            Bind(action);

            m_fill.gameObject.SetActive(true);
            m_fill.fillAmount = 0f;
            m_holding = false;
        }

        private void OnDisable()
        {
            UnBind();
            m_fill.gameObject.SetActive(false);
        }



        private void Update()
        {
            if (m_holding)
            {
                // Example: start 0.25, end 1 and a duration of 0.5 s give 0.625 after 0.25 s. Lerp
                // clamps its factor, so the fill stays at m_endFill once the duration has passed.
                m_fill.fillAmount = Mathf.Lerp(m_startFill, m_endFill, m_timer / m_maxTime);
            }
            else
            {
                m_fill.fillAmount = 0;
            }

            m_timer += Time.deltaTime;
        }

        private void Bind(InputAction action)
        {
            m_action = action;
            m_action.started += OnStart;
            m_action.canceled += OnCanceled;
        }

        private void UnBind()
        {
            if (m_action != null)
            {
                m_action.started -= OnStart;
                m_action.canceled -= OnCanceled;
            }
        }

        private void OnStart(InputAction.CallbackContext context)
        {
            // Only a hold interaction starts the fill. Started events from other interactions
            // leave the state as it is.
            if (context.interaction is HoldInteraction hold)
            {
                m_holding = true;
                m_maxTime = hold.duration;
                m_timer = 0;
            }
        }

        private void OnCanceled(InputAction.CallbackContext context)
        {
            m_holding = false;
        }
    }
}

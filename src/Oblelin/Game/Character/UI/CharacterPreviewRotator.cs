/*
 * Turns horizontal drags into preview rotation and, after a pause with no dragging, asks the
 * controller to reset the rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Oblelin.Engine;

namespace Oblelin.Game.Character.UI
{
    public class CharacterPreviewRotator : MonoBehaviour, IDragHandler
    {
        [SerializeField] private float m_sensitivity = 360;
        [SerializeField] private float m_resetTime = 5;
        [SerializeField] private bool m_invert = true;

        private float m_timer = 0;

        public void OnDrag(PointerEventData eventData)
        {
            var controller = MonoSingleton<CharacterPreviewController>.Instance;
            if (controller)
            {
                // Dividing by screen width keeps the turn independent of resolution: a drag across
                // the whole screen turns m_sensitivity degrees, 360 by default.
                float deltaX = eventData.delta.x / Screen.width;
                if (m_invert)
                {
                    deltaX *= -1;
                }
                controller.Rotate(deltaX * m_sensitivity);
                m_timer = 0;
            }
        }

        private void Update()
        {
            // A negative reset time turns off the automatic reset.
            if(m_resetTime < 0)
            {
                return;
            }
            // The timer counts unscaled seconds since the last drag. Passing the limit starts a
            // reset and restarts the count, so the reset repeats every m_resetTime seconds while
            // idle.
            if (m_timer> m_resetTime && MonoSingleton<CharacterPreviewController>.Instance)
            {
                MonoSingleton<CharacterPreviewController>.Instance.ResetRotation();
                m_timer = 0;
            }
            m_timer += Time.unscaledDeltaTime;
        }
    }
}

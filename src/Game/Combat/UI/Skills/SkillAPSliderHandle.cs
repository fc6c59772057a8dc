namespace Game.Combat.UI.Skills
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// This class is a handle for the slider in the AP distribution widget
    /// </summary>
    public class SkillAPSliderHandle : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// Despite the name, this callback fires when something is dropped on the handle, through
        /// IDropHandler.
        /// </summary>
        private System.Action m_onPointerUp;

        /// <summary>
        /// Setup the handle with a callback for when the drag ends
        /// </summary>
        public void Setup(System.Action onPointerUp)
        {
            m_onPointerUp = onPointerUp;
        }

        /// <summary>
        /// Called when a drag ends
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            // Does nothing if Setup was never called.
            m_onPointerUp?.Invoke();
        }
    }
}

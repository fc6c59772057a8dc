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
        /// Fires when something is dropped on the handle, through IDropHandler.
        /// </summary>
        private System.Action m_onDrop;

        /// <summary>
        /// Setup the handle with a callback for when the drag ends
        /// </summary>
        public void Setup(System.Action onDrop)
        {
            m_onDrop = onDrop;
        }

        /// <summary>
        /// Called when a drag ends
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            // Does nothing if Setup was never called.
            m_onDrop?.Invoke();
        }
    }
}

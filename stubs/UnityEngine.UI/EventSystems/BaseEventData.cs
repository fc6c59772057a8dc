// Stand-in for UnityEngine.EventSystems.BaseEventData: the data sent with an event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get => m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null;
            set => m_EventSystem?.SetSelectedGameObject(value, this);
        }

        /// <summary>
        /// Empty here; Unity's Reset clears the used flag.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}

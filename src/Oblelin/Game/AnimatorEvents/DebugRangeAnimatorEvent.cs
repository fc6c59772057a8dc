using UnityEngine;

namespace Oblelin.Game.AnimatorEvents
{
    /// <summary>
    /// Logs every range event while enabled. Tracking starts and stops with the component's enable
    /// state.
    /// </summary>
    [RequireComponent(typeof(RangeAnimatorEvent))]
    public class DebugRangeAnimatorEvent : MonoBehaviour
    {
        private RangeAnimatorEvent m_event;

        private void Awake()
        {
            m_event = GetComponent<RangeAnimatorEvent>();
        }

        private void OnEnable()
        {
            m_event.StartTracking();
            m_event.Event += M_eventOnEvent;
        }

        private void M_eventOnEvent(AnimatorEventArgs obj)
        {
            Debug.Log(obj.ToString());
        }

        private void OnDisable()
        {
            m_event.StopTracking();
            m_event.Event -= M_eventOnEvent;
        }
    }
}

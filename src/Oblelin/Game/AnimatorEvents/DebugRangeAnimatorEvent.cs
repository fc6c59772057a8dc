/*
 * Logs every event of the RangeAnimatorEvent on the same object while enabled. It starts that
 * event's tracking and subscribes in OnEnable, stops and unsubscribes in OnDisable, and relies on
 * the args' ToString for the log text.
 */
using UnityEngine;

namespace Oblelin.Game.AnimatorEvents
{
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
            m_event.Event += OnRangeEvent;
        }

        private void OnRangeEvent(AnimatorEventArgs args)
        {
            Debug.Log(args.ToString());
        }

        private void OnDisable()
        {
            m_event.StopTracking();
            m_event.Event -= OnRangeEvent;
        }
    }
}

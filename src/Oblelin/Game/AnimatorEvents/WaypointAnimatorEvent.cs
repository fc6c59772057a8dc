/*
 * Fires an event once when the tracked state's normalized time passes each configured waypoint. It
 * tests the waypoints against the span from the previous frame's time to the current one.
 * Waypoints lie in 0 to 1, are shifted into the current loop, and get a second try one loop
 * earlier to catch crossings at the loop wrap.
 */
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AnimatorEvents {
    public class WaypointAnimatorEvent : RangedAnimatorEvent {

        [Range(MIN_RANGE_VALUE, MAX_RANGE_VALUE)]
        [SerializeField] private float[] m_waypoints;
        private float previousNormalizedTime;
        
        public override void StartTracking()
        {
            // Resets the previous time so a restart scans from 0 rather than from where an earlier
            // run stopped.
            previousNormalizedTime = default;
            base.StartTracking();
        }

        protected override IEnumerator Track()
        {
            while (true) {
                yield return null;

                if (NotInState(out AnimatorStateInfo stateInfo)) {
                    continue;
                }

                float normalizedTime = stateInfo.normalizedTime;
                // A time lower than the last one means the state restarted, so the span starts
                // again from 0.
                if (previousNormalizedTime > normalizedTime) {
                    previousNormalizedTime = default;
                }
                // The offset comes from the current time, and the previous loop is checked too. A
                // waypoint crossed while wrapping from 0.95 to 1.05 gives range (0.95, 1.05) against
                // waypoint 1.x or 0.x, so waypoints such as 0.02 at 1.02 or 0.98 are caught.
                float        offset = Mathf.Floor(normalizedTime);
                int     length = m_waypoints.Length;
                Vector2 range  = new Vector2(previousNormalizedTime, normalizedTime);

                // Stored before the waypoint loop, so the next frame's span begins exactly where
                // this one ends.
                previousNormalizedTime = normalizedTime;
                
                for (int i = 0; i < length; i++) {

                    float waypoint = m_waypoints[i] + offset;

                    if (NotInRange(waypoint, range)) {
                        waypoint -= 1f;
                        if (NotInRange(waypoint, range)) {
                            continue;
                        }
                    }
                    
                    Invoke(new WaypointAnimatorEventArgs {
                        NormalizedTime = normalizedTime,
                        WaypointIndex  = i,
                        Waypoint       = waypoint
                    });
                }
            }
        }
    }
    
    public class WaypointAnimatorEventArgs : AnimatorEventArgs {
        public int WaypointIndex { get; set; }
        public float Waypoint { get; set; }
        public float NormalizedTime { get; set; }

        public override string ToString() {
            return string.Format("NormalizedTime {0}; WaypointIndex {1}; Waypoint {2}", NormalizedTime, WaypointIndex, Waypoint);
        }
    }
}

/*
 * Once per frame while the tracked state is active, fires an event for each configured
 * normalized-time window the state is inside. Windows are written for the first loop and shifted
 * by the number of whole loops completed, so they repeat on every loop.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AnimatorEvents {
    public class RangeAnimatorEvent : RangedAnimatorEvent {
        
        [SerializeField] private Vector2[] m_ranges;
        
        protected override IEnumerator Track() {
            while (true) {
            yield return null;

            if (NotInState(out AnimatorStateInfo stateInfo)) {
                continue;
            }

            var normalizedTime = stateInfo.normalizedTime;
            // Example: at normalizedTime 2.3 the offset is (2, 2), so a window (0.2, 0.5) becomes
            // (2.2, 2.5) and matches.
            Vector2 offset     = Mathf.Floor(normalizedTime) * Vector2.one;
            
            for (int i = 0, length = m_ranges.Length; i < length; i++) {
                
                Vector2 range = m_ranges[i] + offset;

                if (NotInRange(normalizedTime, range)) {
                    continue;
                }
                
                // Fires on every frame the time stays inside a window, and once for each matching
                // window when windows overlap.
                Invoke(new RangeAnimatorEventArgs {
                    NormalizedTime = normalizedTime,
                    RangeIndex     = i,
                    Range          = range
                });
            }
            
            }
        }
    }
    
    public class RangeAnimatorEventArgs : AnimatorEventArgs {
        public int RangeIndex { get; set; }
        public Vector2 Range { get; set; }
        public float NormalizedTime { get; set; }

        public override string ToString() {
            return string.Format("NormalizedTime {0}; RangeIndex {1}; Range {2}", NormalizedTime, RangeIndex, Range);
        }
    }
}

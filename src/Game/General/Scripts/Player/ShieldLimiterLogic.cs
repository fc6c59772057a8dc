/*
 * A shield value that absorbs damage before it passes on, and that gains any rise in its maximum
 * as extra current value.
 */
using System;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.General.Scripts.Player {
    [Serializable]
    public class ShieldLimiterLogic : BaseLimiterLogic {
        public void SetShieldMaxValue(float maxValue) {
            var oldMax = MaxValue;
            MaxValue = maxValue;
            // For example, raising the maximum from 50 to 80 with a value of 20 gives 50. Lowering
            // it from 80 to 60 adds nothing and clamps the value to 60.
            var delta = Mathf.Max(MaxValue - oldMax, 0.0f);
            Value = Mathf.Clamp(Value + delta, 0.0f, MaxValue);
        }
        
        public float TakeDamage(float damage) {
            var currentValue = Value;
            // For example, 30 damage against a value of 10 absorbs 10 and returns 20. Negative
            // damage absorbs nothing and is returned unchanged.
            var absorb = Mathf.Clamp(damage, 0.0f, currentValue);
            Value = currentValue - absorb;
            return damage - absorb;
        }
    }
}

/*
 * Adds inclusive range tests on normalized time that subclasses can override; a time equal to
 * either bound counts as inside.
 */
using Oblelin.Engine;
using Oblelin.Game.Storage;
using UnityEngine;

namespace Oblelin.Game.AnimatorEvents
{
    public abstract class RangedAnimatorEvent : AnimatorEvent
    {
        protected virtual bool InRange(float normalizedTime, Vector2 range)
        {
            return normalizedTime >= range.x && normalizedTime <= range.y;
        }

        protected virtual bool NotInRange(float normalizedTime, Vector2 range)
        {
            return !InRange(normalizedTime, range);
        }
    }
}

using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Helpers for TransitionType values.
    /// </summary>
    public static class TransitionTypeExtensions
    {
        /// <summary>
        /// Returns true if include None or Instant
        /// </summary>
        public static bool IsHidePreviousInstant(this TransitionType transition) => transition is TransitionType.HideInstant or TransitionType.Instant;
    }
}

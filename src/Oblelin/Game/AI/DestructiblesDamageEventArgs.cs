using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Arguments for the destructibles damage event.
    /// </summary>
    public class DestructiblesDamageEventArgs
    {
        /// <summary>
        /// The position where the damage occurred.
        /// </summary>
        public Vector3 Position { get; set; }

        /// <summary>
        /// The damage that was dealt.
        /// </summary>
        public float Damage { get; set; }
    }
}

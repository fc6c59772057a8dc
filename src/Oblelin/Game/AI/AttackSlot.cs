/*
 * Attack position stored in the target's local space, so Position follows the target as it moves
 * and turns.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    [System.Serializable]
    public class AttackSlot
    {
        public Vector3 LocalPosition { get; set; }
        public Transform Target { get; set; }
        
        public Vector3 Position => Target.TransformPoint(LocalPosition);
    }
}

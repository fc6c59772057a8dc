using UnityEngine;

namespace Motion
{
    /// <summary>
    /// One sampled frame of a tracked transform, in the local space of the animated root.
    /// </summary>
    public struct MotionData
    {
        public Vector3 LocalPosition;
        public Vector3 Forward;
        public Vector3 Velocity;
    }
}

/*
 * GetTarget returns a bool with the point as an out parameter; GetInteractionTarget returns a
 * Transform.
 */
using UnityEngine;

namespace Game.Drone
{
    public interface ITargetProvider
    {
        bool GetTarget(out Vector3 target);
        Transform GetInteractionTarget();
    }
}

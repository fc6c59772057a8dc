/*
 * Enums for circular position sampling and destination orientation, and a callback receiving a
 * NativeList of neighbouring steering units.
 */
using Unity.Collections;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public enum CircularSampleMode
    {
        PolarUniform,
        OrthoUniform
    }

    public enum DestinationOrientationMode
    {
        WorldSpace,
        TargetSpace,
        NegativeSelfSpace,
        RelativePosSpace
    }

    public interface INeighborUpdatable
    {
        void OnNeighborUpdated(NativeList<SteeringUnit> neighbors);
    }
}

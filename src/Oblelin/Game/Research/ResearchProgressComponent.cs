/*
 * Tracks research points; Remaining is Required minus Current, never below 0.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research
{
    public struct ResearchProgressComponent : IComponentData
    {
        public int Required;
        public int Current;

        public int Remaining => Mathf.Max(0, Required - Current);
    }
}

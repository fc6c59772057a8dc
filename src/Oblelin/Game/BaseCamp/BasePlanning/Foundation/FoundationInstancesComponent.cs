/*
 * Holds the per-square foundation array as a managed system-state component, which stays on a
 * destroyed entity until it is removed explicitly. Clone gives a new array with the same entries;
 * a null Value yields an empty array.
 */
using System;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public class FoundationInstancesComponent : ISystemStateComponentData, ICloneable
    {
        public FoundationInstanceData[] Value { get; set; }

        public object Clone()
        {
            var copy = new FoundationInstanceData[Value?.Length ?? 0];
            if (Value != null)
            {
                Array.Copy(Value, copy, Value.Length);
            }

            return new FoundationInstancesComponent
            {
                Value = copy
            };
        }
    }
}

/*
 * Build-cost component that can be cloned together with its cost map.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    public class BuildCostComponent : BaseCostComponent, System.ICloneable
    {
        public object Clone()
        {
            // The cost map is copied, so later edits to either component's Value leave the other
            // unchanged.
            var clone = new BuildCostComponent
            {
                Value = new System.Collections.Generic.Dictionary<ConfigId, int>(Value)
            };

            return clone;
        }
    }
}

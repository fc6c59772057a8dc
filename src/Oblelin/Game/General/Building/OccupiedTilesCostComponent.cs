using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// A class that implements the <c>OccupiedTilesCostComponent</c>.
    /// </summary>
    public class OccupiedTilesCostComponent : BaseCostComponent, ICloneable
    {
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Object.</returns>
        public new object Clone()
        {
            // Copies the dictionary so changing the clone's costs leaves the original's costs
            // unchanged.
            return new OccupiedTilesCostComponent
            {
                Value = new Dictionary<ConfigId, int>(Value)
            };
        }
    }
}

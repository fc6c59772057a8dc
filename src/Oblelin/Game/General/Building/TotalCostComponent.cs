/*
 * Clone makes a new TotalCostComponent with its own dictionary holding the same entries, so adding
 * or removing entries in the copy leaves the original unchanged.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;

namespace Oblelin.Game.General.Building
{
    public class TotalCostComponent : BaseCostComponent, ICloneable
    {
        public object Clone()
        {
            return new TotalCostComponent
            {
                Value = new Dictionary<ConfigId, int>(Value)
            };
        }
    }
}

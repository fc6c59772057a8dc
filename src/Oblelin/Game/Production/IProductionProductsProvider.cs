/*
 * Exposes the available production configs and their count.
 */
using System.Collections.Generic;

namespace Oblelin.Game.Production
{
    public interface IProductionProductsProvider
    {
        public IReadOnlyList<ProductionConfig> AllProducts { get; }

        public int ProductCount { get; }
    }
}

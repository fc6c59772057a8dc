/*
 * Base ECS component holding a cost map from item config id to quantity, with a helper that fills
 * such a map from item-quantity lists.
 */
using Oblelin.Engine.Database;
using System.Collections.Generic;
using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    public abstract class BaseCostComponent : IComponentData
    {
        [Unity.Serialization.DontSerialize]
        public Dictionary<ConfigId, int> Value { get; set; } = new Dictionary<ConfigId, int>();

        public static void ConvertToDictionary(Dictionary<ConfigId, int> dest, IEnumerable<ItemQuantity> items)
        {
            foreach (var item in items)
            {
                // Add throws on a repeated ItemID, including one already in dest.
                dest.Add(item.ItemID, item.Quantity);
            }
        }
    }
}

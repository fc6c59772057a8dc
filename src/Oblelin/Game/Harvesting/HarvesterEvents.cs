/*
 * Declares the typed event keys for harvesting: start events carry the acting character and the
 * target nodes, and HARVEST_ITEM_ADD carries the per-stack results with the world position.
 */
#nullable enable
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using Game.Harvesting.Scripts;
using UnityEngine;

namespace Oblelin.Game.Harvesting
{
    public class HarvesterEvents
    {
        public static readonly EventBusEvent<HarvestStartData> HARVEST_INTERACTION_START = new();
        public static readonly EventBusEvent<HarvestStartData> CLEANUP_INTERACTION_START = new();
        public static readonly EventBusEvent<HarvestFinishedData> HARVEST_INTERACTION_END = new();
        /// <summary>
        /// The list holds both main and extra drops, each marked with whether the warehouse stored
        /// it.
        /// </summary>
        public static readonly EventBusEvent<(IReadOnlyList<HarvestResultItem> basicDrop, Vector3 worldPosition)> HARVEST_ITEM_ADD = new();
        public static readonly EventBusEvent<IReadOnlyList<ItemQuantity>> HARVEST_ITEMS_COLLECTED = new();
    }
}

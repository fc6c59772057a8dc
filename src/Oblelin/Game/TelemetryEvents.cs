using Oblelin.Engine.Events;

namespace Oblelin.Game
{
    /// <summary>
    /// Each event carries the new running total after an increase, not the amount added.
    /// </summary>
    public class TelemetryEvents
    {
        /// <summary>
        /// Total amount of loot objects collected made the player.
        /// Event Params - (int) Amount of loot objects collected from the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_LOOT_OBJECTS_COLLECTED_INCREASED = new EventBusEvent<int>();

        /// <summary>
        /// Total amount of lootboxes opened by the player
        /// Event Params - (int) Amount of lootboxes opened by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_LOOT_BOXES_OPENED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of secret sparkles collected by the player
        /// Event Params - (int) Amount of secret sparkles collected by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_SECRET_SPARKLES_COLLECTED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of minerals extracted by the player
        /// Event Params - (int) Amount of minerals extracted by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_MINERALS_EXTRACTED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of organic materials gathered by the player
        /// Event Params - (int) Amount of organic materials gathered by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_ORGANIC_MATERIALS_GATHERED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of fish caught by the player
        /// Event Params - (int) Amount of fish caught by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_FISH_CAUGHT_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of items crafted by the player
        /// Event Params - (int) Amount of items crafted by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_ITEMS_CRAFTED_INCREASED = new EventBusEvent<int>();
   
        /// <summary>
        /// Total amount of dishes cooked by the player
        /// Event Params - (int) Amount of dishes cooked by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_DISHES_COOKED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of scraps salvaged by the player
        /// Event Params - (int) Amount of scraps salvaged by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_SCRAPS_SALVAGED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of recycled items by the player
        /// Event Params - (int) Amount of recycled items by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_ITEMS_RECYCLED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of energy produced by the player
        /// Event Params - (int) Amount of the energy produced by the player
        /// </summary>
        public static readonly EventBusEvent<int> ON_ENERGY_PRODUCED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of completed researches by the player
        /// Event Params - (int) Amount of completed researches
        /// </summary>
        public static readonly EventBusEvent<int> ON_RESEARCHES_COMPLETED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of constructed buildings by the player
        /// Event Params - (int) Amount of constructed buildings
        /// </summary>
        public static readonly EventBusEvent<int> ON_BUILDINGS_CONSTRUCTED_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of repaired buildings by the player
        /// Event Params - (int) Amount of repaired buildings
        /// </summary>
        public static readonly EventBusEvent<int> ON_BUILDINGS_REPAIRED_INCREASED = new EventBusEvent<int>();

        /// <summary>
        /// Total amount of sold weapons by the player
        /// Event Params - (int) Amount of sold weapons
        /// </summary>
        public static readonly EventBusEvent<int> ON_WEAPONS_SOLD_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of bought weapons by the player
        /// Event Params - (int) Amount of bought weapons
        /// </summary>
        public static readonly EventBusEvent<int> ON_WEAPONS_BOUGHT_INCREASED = new EventBusEvent<int>();
        
        /// <summary>
        /// Total amount of hired employees by the player
        /// Event Params - (int) Amount of hired employees
        /// </summary>
        public static readonly EventBusEvent<int> ON_EMPLOYEES_HIRED_INCREASED = new EventBusEvent<int>();
    }
}

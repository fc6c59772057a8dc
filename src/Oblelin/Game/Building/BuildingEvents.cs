/*
 * Holds the shared event keys for buildings, add-ons, rooms and companions. Each field is a single
 * readonly EventBusEvent instance typed by its payload. Senders pass a key to EventBus.Dispatch,
 * and receivers register on that same instance, so the key's identity and payload type must match
 * on both sides.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public class BuildingEvents
    {
        /// <summary>
        /// Keys for construction and placement: the payload is the construct data, the chosen
        /// config, or the entity being hovered or placed.
        /// </summary>
        public static readonly EventBusEvent<BuildingConstructData> ON_CONSTRUCTED = new EventBusEvent<BuildingConstructData>();
        public static readonly EventBusEvent<BuildingConfig> BUILDING_SELECTED = new EventBusEvent<BuildingConfig>();
        public static readonly EventBusEvent<FoundationConfig> FOUNDATION_SELECTED = new EventBusEvent<FoundationConfig>();
        public static readonly EventBusEvent<Entity> BUILDING_HOVER_START = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> BUILDING_HOVER_END = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> ENTRY_TILE_HOVER_START = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> ENTRY_TILE_HOVER_END = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> BUILDING_PLACEMENT_START = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> BUILDING_PLACEMENT_END = new EventBusEvent<Entity>();
        /// <summary>
        /// Dispatched by BuildingConfig.CreateAddOn once per add-on slot when a building entity is
        /// initialized.
        /// </summary>
        public static readonly EventBusEvent<BuildingAddOnConstructData> BUILD_ADDON = new EventBusEvent<BuildingAddOnConstructData>();
        public static readonly EventBusEvent<BuildingAddOnSwitchData> SWITCH_ADDON = new EventBusEvent<BuildingAddOnSwitchData>();
        public static readonly EventBusEvent<GameObject> REGISTER_ADDON = new EventBusEvent<GameObject>();
        public static readonly EventBusEvent<ExteriorModuleSelectData> EXTERIOR_MODULE_SELECTED = new EventBusEvent<ExteriorModuleSelectData>();
        public static readonly EventBusEvent<Entity> EXTERIOR_MODULE_MODE = new EventBusEvent<Entity>();
        
        /// <summary>
        /// The payload is a general EntityConfig rather than a BuildingConfig.
        /// </summary>
        public static readonly EventBusEvent<EntityConfig> BUILD_EXTERIOR_MODULE = new();
        
        /// <summary>
        /// Dispatched by BuildingController.Init with the initialized controller.
        /// </summary>
        public static readonly EventBusEvent<BuildingController> BUILDING_INSTANTIATED = new EventBusEvent<BuildingController>();
        public static readonly EventBusEvent<BuildingAddOnController> ADDON_INSTANTIATED = new EventBusEvent<BuildingAddOnController>();
        
        public static readonly EventBusEvent<Entity> CONSTRUCTION_SITE_INSTANTIATED = new EventBusEvent<Entity>();
        
        /// <summary>
        /// Keys for removal: the first carries the GameObject that could not be removed, the others
        /// the entity about to go and the config that was removed.
        /// </summary>
        public static readonly EventBusEvent<GameObject> ON_FAILED_TO_REMOVE_BUILDING = new EventBusEvent<GameObject>();
        public static readonly EventBusEvent<Entity> ON_BEFORE_REMOVED = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<EntityConfig> REMOVED = new EventBusEvent<EntityConfig>();
        /// <summary>
        /// These carry no payload; BuildingController listens to both through EventBus.WithContext
        /// on its own GameObject to switch its indicator.
        /// </summary>
        public static readonly EventBusEvent ON_BUILDING_ACTIVATED = new EventBusEvent();
        public static readonly EventBusEvent ON_BUILDING_DEACTIVATED = new EventBusEvent();
        public static readonly EventBusEvent<Entity> ON_ROOM_UI_SELECTED = new EventBusEvent<Entity>();
        /// <summary>
        /// Assignment events carry a named tuple pairing the building's config with the companion
        /// entity.
        /// </summary>
        public static readonly EventBusEvent<(BuildingConfig building, Entity companion)> ON_COMPANION_ASSIGNED = new();
        public static readonly EventBusEvent<(BuildingConfig building, Entity companion)> ON_COMPANION_UNASSIGNED = new();
        public static readonly EventBusEvent<Entity> BEFORE_COMPANION_JOB_CLEANUP = new();

        public static readonly EventBusEvent<BuildingConfig> BUILDING_UNLOCKED = new EventBusEvent<BuildingConfig>();
        /// <summary>
        /// Quality changes carry only an int value, with no building reference in the payload.
        /// </summary>
        public static readonly EventBusEvent<int> BUILDING_QUALITY_CHANGED = new EventBusEvent<int>();
        public static readonly EventBusEvent DERELICT_BUILDING_RESTORED = new EventBusEvent();
        
        public static readonly EventBusEvent<BuildingController> ON_PLAYER_ENTER_BUILDING = new EventBusEvent<BuildingController>();
        public static readonly EventBusEvent<BuildingController> ON_PLAYER_EXIT_BUILDING = new EventBusEvent<BuildingController>();
        
        /// <summary>
        /// Item flows tied to building and removal carry the affected ItemQuantity.
        /// </summary>
        public static readonly EventBusEvent<ItemQuantity> ON_BUILDING_BUILT_ITEM_CONSUMED = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> ON_BUILDING_REMOVED_ITEM_RETURNED = new EventBusEvent<ItemQuantity>();
    }
}

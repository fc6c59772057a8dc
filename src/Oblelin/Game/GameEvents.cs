/*
 * Shared event keys for the game lifecycle, dispatched and subscribed through the EventBus; the
 * generic ones hand a payload to every listener.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Building.Interactions;

namespace Oblelin.Game
{
    public class GameEvents
    {
        public static readonly EventBusEvent NEW_GAME = new EventBusEvent();
        public static readonly EventBusEvent CLEAR_GAME = new EventBusEvent();
        /// <summary>
        /// Listeners receive the unlocked GameFeature value as the event argument.
        /// </summary>
        public static readonly EventBusEvent<GameFeature> UNLOCK_GAME_FEATURE = new EventBusEvent<GameFeature>();
        public static readonly EventBusEvent<BuildingConsoleType> UNLOCK_CONSOLE_TYPE = new EventBusEvent<BuildingConsoleType>();
        public static readonly EventBusEvent GAME_DATA_INITIALIZED = new EventBusEvent(); //Dispatched after SaveManager had loaded current savefile
    }
}

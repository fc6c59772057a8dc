/*
 * Declares the shared event-bus events for opening and closing UI screens and for UI
 * notifications, each a static readonly instance. Events built with a type argument carry a
 * payload of that type, such as a UIScreen, a UIModalWindow, a tutorial type or feedback data.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.UI;

namespace Oblelin.Engine.UI
{
    public class UIEvents
    {
        /// <summary>
        /// Each field is created once when the class is first used, so code that raises an event
        /// and code that subscribes meet by referring to the same instance.
        /// </summary>
        public static readonly EventBusEvent OPEN_INVENTORY = new EventBusEvent();
        public static readonly EventBusEvent CLOSE_INVENTORY = new EventBusEvent();
        public static readonly EventBusEvent OPEN_CHARACTER_SCREEN = new EventBusEvent();
        public static readonly EventBusEvent OPEN_WORLDMAP = new EventBusEvent();
        public static readonly EventBusEvent CLOSE_WORLDMAP = new EventBusEvent();
        public static readonly EventBusEvent OPEN_BUILDMODE = new EventBusEvent();
        /// <summary>
        /// Carries a UIScreen payload.
        /// </summary>
        public static readonly EventBusEvent<UIScreen> ON_ACTIVE_SCREEN_CHANGED = new EventBusEvent<UIScreen>();
        public static readonly EventBusEvent OPEN_OVERVIEW_SCREEN = new EventBusEvent();
        public static readonly EventBusEvent OPEN_PROMOTION_SCREEN = new EventBusEvent();
        public static readonly EventBusEvent ON_PLAYER_SHOOT = new EventBusEvent();
        /// <summary>
        /// Shown and hidden windows use separate events, each carrying the UIModalWindow.
        /// </summary>
        public static readonly EventBusEvent<UIModalWindow> ON_WINDOW_SHOWED = new EventBusEvent<UIModalWindow>();
        public static readonly EventBusEvent<UIModalWindow> ON_WINDOW_HIDDEN = new EventBusEvent<UIModalWindow>();
        public static readonly EventBusEvent OPEN_PROCESSINGPLANT = new EventBusEvent();
        public static readonly EventBusEvent OPEN_RESEARCH = new EventBusEvent();
        public static readonly EventBusEvent OPEN_RECYCLER = new EventBusEvent();
        /// <summary>
        /// The payload is a TutorialContextualUI.TutorialType value.
        /// </summary>
        public static readonly EventBusEvent<TutorialContextualUI.TutorialType> OPEN_TUTORIAL_CONTEXTUAL = new EventBusEvent<TutorialContextualUI.TutorialType>();
        public static readonly EventBusEvent<FeedbackNotify> FEEDBACK_SUBMITTED = new EventBusEvent<FeedbackNotify>();
        /// <summary>
        /// Fade and unfade are separate events without payload.
        /// </summary>
        public static readonly EventBusEvent SCREEN_FADE = new EventBusEvent();
        public static readonly EventBusEvent SCREEN_UNFADE = new EventBusEvent();
        public static readonly EventBusEvent OPEN_SKILL_TREE_SCREEN = new EventBusEvent();
        public static readonly EventBusEvent OPEN_LOADOUT_SCREEN = new EventBusEvent();
    }
}

using Oblelin.Engine.Events;

namespace Oblelin.Game.Quest
{
    /// <summary>
    /// Event channels for quest changes, the tracked quests on the HUD and objective progress.
    /// </summary>
    public class QuestEvents
    {
        /// <summary>
        /// Called when a quest is added to the GameData
        /// (See quest model in game data)
        /// </summary>
        public static readonly EventBusEvent<QuestData> QUEST_ADDED = new EventBusEvent<QuestData>();

        /// <summary>
        /// Called when a quest is completed
        /// </summary>
        public static readonly EventBusEvent<QuestData> QUEST_COMPLETED = new EventBusEvent<QuestData>();

        /// <summary>
        /// Called when the main quest on track (HUD) is changed
        /// </summary>
        public static readonly EventBusEvent<QuestData> TRACKED_MAINQUEST_CHANGED = new EventBusEvent<QuestData>();

        /// <summary>
        /// Called when the side quest on track (HUD) is changed
        /// </summary>
        public static readonly EventBusEvent<QuestData> TRACKED_SIDEQUEST_CHANGED = new EventBusEvent<QuestData>();

        //////////////////////////////////////////////////////////////// LIST OF SIDE QUESTS HUD EVENT
        public static readonly EventBusEvent<QuestData> UNTRACKED_SIDEQUEST_ADDED = new EventBusEvent<QuestData>();
        /// <summary>
        /// Carries no data; listeners reread the tracked side quests themselves.
        /// </summary>
        public static readonly EventBusEvent UPDATE_TRACKED_SIDEQUESTS = new EventBusEvent();

        /// <summary>
        /// Carries no data and is raised once for all quests.
        /// </summary>
        public static readonly EventBusEvent ALL_QUEST_CLEAR = new EventBusEvent();

        /// <summary>
        /// Carries the quest whose progress level changed.
        /// </summary>
        public static readonly EventBusEvent<QuestData> ON_QUEST_PROGRESS_LEVEL_CHANGED = new EventBusEvent<QuestData>();

        /// <summary>
        /// Called when an objective is completed
        /// </summary>
        public static readonly EventBusEvent<QuestObjectiveData> QUESTOBJECTIVE_COMPLETED = new EventBusEvent<QuestObjectiveData>();

        /// <summary>
        /// Called when a completion count is updated
        /// </summary>
        public static readonly EventBusEvent<QuestObjectiveData> QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED = new EventBusEvent<QuestObjectiveData>();

        /// <summary>
        /// Called when an objectives is revealed
        /// </summary>
        public static readonly EventBusEvent<QuestObjectiveData> QUESTOBJECTIVE_REVEALED = new EventBusEvent<QuestObjectiveData>();

        /// <summary>
        /// Called when an objective's status is changed
        /// </summary>
        public static readonly EventBusEvent<QuestObjectiveData> QUESTOBJECTIVE_STATUS_CHANGED = new EventBusEvent<QuestObjectiveData>();
    }
}

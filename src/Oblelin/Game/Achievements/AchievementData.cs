using UnityEngine;
using Oblelin.Engine.Events;


namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// A class that handles much of the achievement's logic. Subclasses that need low level
    /// tracking specific to the achievement event should override the methods RegisterEvents and UnregisterEvents.
    /// </summary>
    public abstract class AchievementData
    {
        protected AchievementConfig m_achievementConfig;

        private AchievementStatus m_achievementStatus;
        private int m_completionCount;

        private bool m_registeredEvents;


        /// <summary>
        /// Returns the reference to the quest config. Always use this variable to prevent mismatches.
        /// </summary>
        public virtual AchievementConfig AchievementConfig => m_achievementConfig;

        /// <summary>
        /// The counter is shown only for achievements with a target above one.
        /// </summary>
        public bool ShowAchievementCompletionCounter => m_achievementConfig.MaxCompletionCount() > 1;

        /// <summary>
        /// Returns weather the quest has been completed or not.
        /// </summary>
        public AchievementStatus AchievementStatus => m_achievementStatus;

        /// <summary>
        /// Returns true if the quest is active.
        /// </summary>
        /// <returns>Returns weather the quest is active.</returns>
        public bool IsActive()
        {
            return m_achievementStatus == AchievementStatus.Active;
        }

        /// <summary>
        /// Returns true if the quest has been completed.
        /// </summary>
        /// <returns> Returns weather the quest has been completed.</returns>
        public bool IsCompleted()
        {
            return m_achievementStatus == AchievementStatus.Completed;
        }

        public int CompletionCount => m_completionCount;

        /// <summary>
        /// Static call from anywhere to start a quest with the quest config.
        /// </summary>
        /// <param name="achievementConfig"> The quest config set by a designer inspector.</param>
        /// <returns> The created quest data or null if the quest config is null.</returns>
        public static AchievementData CreateAchievementData(AchievementConfig achievementConfig)
        {
            return achievementConfig.CreateAchievementData();
        }

        /// <summary>
        /// Subclasses should use this method to determine if events have been registered.
        /// </summary>
        /// <returns></returns>
        protected bool IsRegistered()
        {
            return m_registeredEvents;
        }

        /// <summary>
        /// Override to destroy objects created by the quest. Don't forget to
        /// call base.DestroyQuestData() in the override.
        /// </summary>
        public virtual void DestroyAchievementData()
        {
            if (m_registeredEvents)
            {
                UnregisterEvents();
            }
        }

        /// <summary>
        /// Sets and overrides the quest status.
        /// </summary>
        /// <param name="achievementStatus">The quest status: Active, Completed, Failed, Final</param>
        public void SetStatus(AchievementStatus achievementStatus)
        {
            m_achievementStatus = achievementStatus;

            // Ensure completion count is set even if achievement finished through debug menu or something.
            if (m_achievementStatus == AchievementStatus.Completed && m_registeredEvents)
            {
                SetCompletionCount(m_achievementConfig.MaxCompletionCount());
                UnregisterEvents();
            }
        }

        /// <summary>
        /// Call when the quest completes.
        /// </summary>
        public void CompleteAchievement()
        {
            SetStatus(AchievementStatus.Completed);
           
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_COMPLETED, this);
        }

        /// <summary>
        /// Subclasses can increase the completion count of an event by calling this method.
        /// </summary>
        protected void IncreaseCompletionCount(int increase = 1)
        {
            // Progress only counts while the achievement is Active. Completed ones are not
            // increased.
            if (m_achievementStatus != AchievementStatus.Active)
                return;

            SetCompletionCount(m_completionCount += increase);
        }

        protected void SetCompletionCount(int completionCount)
        {
            m_completionCount = completionCount;
        }

        /// <summary>
        /// Subclasses can override this method to set the quest completion event count retroactively for saves
        /// loading.
        /// </summary>
        public virtual void RetroactiveCompletionCheck()
        {
        }

        /// <summary>
        /// Returns the data that needs to be saved to disk for rehydrating a quest.
        /// </summary>
        /// <returns></returns>
        public AchievementSave SaveData()
        {
            return new AchievementSave
            {
                ConfigId = m_achievementConfig.Id,
                CompletionCount = m_completionCount,
                Status = m_achievementStatus
            };
        }

        /// <summary>
        /// Called when a saved quest needs to be rehydrated from disk.
        /// </summary>
        /// <param name="save"></param>
        public void LoadData(AchievementSave save)
        {
            // Status is set before the count. If SetStatus fills in the maximum count, the saved
            // count then overrides it.
            SetStatus(save.Status);
            SetCompletionCount(save.CompletionCount);
        }

        /// <summary>
        /// Subclasses should override this method and use it to register for events.
        /// </summary>
        protected virtual void RegisterEvents()
        {
            m_registeredEvents = true;
        }

        /// <summary>
        /// Subclasses should override this method and unregister for events.
        /// </summary>
        protected virtual void UnregisterEvents()
        {
            m_registeredEvents = false;
        }
    }
}

/*
 * Unity component that mirrors completed achievements to Steam. On Start it subscribes to
 * ACHIEVEMENT_COMPLETED and RESET_ACHIEVEMENTS_STATS, and on OnDestroy it removes both. A
 * completion is sent only when SteamManager is initialized and the config's AchievementID is
 * valid. An achievement that Steam already reports as unlocked is not set again.
 */
namespace Oblelin.Game.Achievements
{
    using Oblelin.Engine.Events;
    using Steamworks;
    using UnityEngine;

    public class SteamAchievementHandler : MonoBehaviour
    {
        private void Start()
        {
            EventBus.AddListener<AchievementData>(AchievementEvents.ACHIEVEMENT_COMPLETED, AchievementCompletedEvent);
            EventBus.AddListener(AchievementEvents.RESET_ACHIEVEMENTS_STATS, ResetAchievementsStatsEvent);
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener<AchievementData>(AchievementEvents.ACHIEVEMENT_COMPLETED, AchievementCompletedEvent);
            EventBus.RemoveListener(AchievementEvents.RESET_ACHIEVEMENTS_STATS, ResetAchievementsStatsEvent);
        }

        private void AchievementCompletedEvent(AchievementData achievementData)
        {
            if (SteamManager.Initialized)
            {
                AchievementID achievementID = achievementData.AchievementConfig.AchievementID;
                if (achievementID == AchievementID.INVALID_ACHIEVEMENT_ID)
                {
                    Debug.LogError("Invalid Achievement ID set for Achievement: " + achievementData.AchievementConfig.AchievementID.ToString());
                    return;
                }

                // The AchievementID enum name is used as the Steam API name, so the enum names
                // have to match the achievement names defined on Steam.
                SteamUserStats.GetAchievement(achievementID.ToString(), out bool achievementUnlocked);

                if (!achievementUnlocked)
                {
                    SteamUserStats.SetAchievement(achievementID.ToString());
                    // SetAchievement changes only the local state; StoreStats uploads it.
                    SteamUserStats.StoreStats();
                    SteamAPI.RunCallbacks();
                }
            }
            else
            {
                Debug.LogError("SteamManager not initialized.");
            }
        }

        private void ResetAchievementsStatsEvent()
        {
            // Passing true resets achievements as well as stats.
            SteamUserStats.ResetAllStats(true);
        }
    }
}

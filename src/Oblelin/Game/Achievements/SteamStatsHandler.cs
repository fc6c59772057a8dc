/*
 * Unity component that forwards achievement stat events to Steam, listening from Start until
 * OnDestroy. It compares each reported value with Steam's current stat and writes only higher
 * values, so this handler never lowers a stat.
 */
namespace Oblelin.Game.Achievements
{
    using Oblelin.Engine.Events;
    using Steamworks;
    using UnityEngine;

    public class SteamStatsHandler : MonoBehaviour
    {
        private void Start()
        {
            EventBus.AddListener<(AchievementStatID, int)>(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, AchievementStatIncreasedEvent);
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener<(AchievementStatID, int)>(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, AchievementStatIncreasedEvent);
        }

        private void AchievementStatIncreasedEvent((AchievementStatID, int) eventData)
        {
            if (SteamManager.Initialized)
            {
                AchievementStatID achievementStatID = eventData.Item1;
                // The stat's enum name is used as the Steam API name, and the integer overload of
                // GetStat is called, so the stat must be an integer stat on Steam.
                SteamUserStats.GetStat(achievementStatID.ToString(), out int statValue);

                // For example, a stored 5 with an event value of 3 writes nothing, while an event
                // value of 7 stores 7 and uploads it.
                if (eventData.Item2 > statValue)
                {
                    SteamUserStats.SetStat(achievementStatID.ToString(), eventData.Item2);
                    SteamUserStats.StoreStats();
                    SteamAPI.RunCallbacks();
                }
            }
            else
            {
                Debug.LogError("SteamManager not initialized.");
            }
        }
    }
}

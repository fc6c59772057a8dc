/*
 * Holds one AchievementData per achievement config, keyed by the config's database Id, and saves
 * and restores their state. Construction fills the dictionary from every AchievementConfig in the
 * ObjectDatabase, and the m_initialized flag blocks a second fill until Clear resets it. Loading
 * clears and rebuilds the dictionary. It then swaps in a fresh data object for each saved id,
 * applies that entry's saved status and count, and finally lets every entry run its retroactive
 * check. Clear and replacement both call DestroyAchievementData on the old objects first, so any
 * events they registered are unregistered.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using UnityEngine;


namespace Oblelin.Game.Achievements {
    [SingletonHasGameData]
    public class AchievementManager : Singleton<AchievementManager> {
        public Dictionary<ConfigId, AchievementData> Achievements => m_achievements;

        /// <summary>
        /// Guards Initialize so the config scan runs once per filling of the dictionary; Clear sets
        /// it back to false so the next Initialize rescans.
        /// </summary>
        private bool m_initialized = false;

        /// <summary>
        /// Keyed by the config's database Id, not by its AchievementID, which only appears in the
        /// duplicate error message.
        /// </summary>
        private Dictionary<ConfigId, AchievementData> m_achievements = new Dictionary<ConfigId, AchievementData>();

        public AchievementManager() {
            Initialize();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            Clear();
        }
        
        private void Initialize() {
            if (m_initialized)
                return;

            m_initialized = true;
            InitializeAchievements();
            
        }

        private void InitializeAchievements() {
            // initialize Achievements with all AchievementConfigs found
            var achievementConfigs = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsList<AchievementConfig>();
            foreach (var achievementConfig in achievementConfigs) {
                // When two configs share an Id, the first one found keeps the slot and the later
                // one only produces an error log.
                if (!m_achievements.ContainsKey(achievementConfig.Id)) {
                    m_achievements.Add(achievementConfig.Id, achievementConfig.CreateAchievementData());
                } else {
                    Debug.LogError("Achievement Setup issue! AchievementConfig: " + achievementConfig.AchievementID +
                                   " already added!");
                }
            }
        }

        /// <summary>
        /// Resolves a saved id through the ObjectDatabase; an id with no config logs an error and
        /// returns null, which LoadData skips with its null-conditional call.
        /// </summary>
        private AchievementData InternalAddAchievement(ConfigId achievementId) {
            var achievementConfig = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<AchievementConfig>(
                achievementId);

            if (achievementConfig) {
                return InternalAddAchievement(achievementConfig);
            }
            
            Debug.LogError("AchievementConfig invalid");
            return null;
        }

        private AchievementData InternalAddAchievement(AchievementConfig achievementConfig) {
            if (achievementConfig == null) {
                Debug.LogError("AchievementConfig invalid");
                return null;
            }

            // The new data is created before the lookup, so an existing entry is destroyed and
            // overwritten rather than reused, dropping any state it built up since Initialize.
            var achievementData = achievementConfig.CreateAchievementData();
            if (!m_achievements.ContainsKey(achievementConfig.Id)) {
                m_achievements.Add(achievementConfig.Id, achievementData);
            } else {
                m_achievements[achievementConfig.Id].DestroyAchievementData();
                m_achievements[achievementConfig.Id] = achievementData;
            }


            return achievementData;
        }

        /// <summary>
        /// Destroys each entry before emptying the dictionary, so every entry gets the chance to
        /// unregister its events.
        /// </summary>
        public void Clear() {
            foreach (var achievement in m_achievements) {
                achievement.Value.DestroyAchievementData();
            }

            m_achievements.Clear();
            m_initialized = false;
        }

        /// <summary>
        /// Only completes achievements whose config Id this manager holds; an unknown one is logged
        /// and left unchanged, otherwise the data object sets its status and dispatches
        /// ACHIEVEMENT_COMPLETED.
        /// </summary>
        public void CompleteAchievement(AchievementData completedAchievement) {
            if (!m_achievements.ContainsKey(completedAchievement.AchievementConfig.Id)) {
                Debug.LogError("An Achievement unknown to AchievementManager completed!");
                return;
            }

            completedAchievement.CompleteAchievement();
        }

        /// <summary>
        /// Saves every entry, including ones that never progressed, into a list sized to the
        /// dictionary.
        /// </summary>
        public AchievementManagerSave SaveData() {
            var achievements = new List<AchievementSave>(m_achievements.Count);
            foreach (var achievement in m_achievements) {
                achievements.Add(achievement.Value.SaveData());
            }

            return new AchievementManagerSave {
                Achievements = achievements,
            };
        }

        public void LoadData(AchievementManagerSave data) {
            // Clear empties the dictionary and Initialize rebuilds every configured achievement;
            // those present in the save are then replaced by their saved state.
            Clear();
            Initialize();

            // A save with a null list leaves the freshly initialized achievements in their default
            // state.
            if (data.Achievements != null) {
                for (var i = 0; i < data.Achievements.Count; i++) {
                    var save = data.Achievements[i];
                    var achievement = InternalAddAchievement(save.ConfigId);
                    achievement?.LoadData(save);
                }
            }

            // Runs only after all saved entries are applied, so each override sees the complete
            // restored set.
            foreach (var achievement in m_achievements) {
                achievement.Value.RetroactiveCompletionCheck();
            }
        }

        public bool HasActiveAchievement(AchievementConfig achievementConfig) {
            return CheckAchievementStatus(achievementConfig, AchievementStatus.Active);
        }
        
        public bool HasCompletedQuest(AchievementConfig achievementConfig) {
            return CheckAchievementStatus(achievementConfig, AchievementStatus.Completed);
        }

        /// <summary>
        /// Returns false for a config the manager does not hold, whatever status is asked for.
        /// </summary>
        private bool CheckAchievementStatus(AchievementConfig achievementConfig, AchievementStatus achievementStatus) {
            var id = achievementConfig.Id;
            return m_achievements.ContainsKey(id) && m_achievements[id].AchievementStatus == achievementStatus;
        }
    }
}

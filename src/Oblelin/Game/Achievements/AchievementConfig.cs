using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// Designer asset that builds runtime achievement data through the subclass's SelfCreate.
    /// </summary>
    public abstract class AchievementConfig : DatabaseObject
    {
        [SerializeField] private AchievementID m_achievementID;

        public AchievementID AchievementID => m_achievementID;

        public AchievementData CreateAchievementData()
        {
            return SelfCreate(this);
        }

        protected abstract AchievementData SelfCreate(AchievementConfig achievementConfig);

        /// <summary>
        /// This method needs to be overridden if an achievement wants to be able to track its
        /// completion count (eg. After completing X the achievement completes).
        /// </summary>
        /// <returns></returns>
        public virtual int MaxCompletionCount()
        {
            return 1;
        }
    }
}

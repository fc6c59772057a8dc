/*
 * Serializable save record holding a list of per-achievement saves.
 */
using System.Collections.Generic;

namespace Oblelin.Game.Achievements
{
    [System.Serializable]
    public struct AchievementManagerSave
    {
        public List<AchievementSave> Achievements;
    }
}

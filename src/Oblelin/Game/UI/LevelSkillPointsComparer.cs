/*
 * Compares level data by its skill points, cast to an integer.
 */
using Game.Character.Scripts.Level;

namespace Oblelin.Game.UI
{
    public class LevelSkillPointsComparer : IntegerComparer<BaseLevelData>
    {
        protected override int GetValue(BaseLevelData data)
        {
            return (int)data.SkillPoints;
        }
    }
}

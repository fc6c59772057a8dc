/*
 * Compares level data by its attribute points, cast to an integer, for the integer comparer base.
 */
using Game.Character.Scripts.Level;

namespace Oblelin.Game.UI
{
    public class LevelAttributePointsComparer : IntegerComparer<BaseLevelData>
    {
        protected override int GetValue(BaseLevelData data)
        {
            return (int)data.AttributePoints;
        }
    }
}

/*
 * Compares two mastery UI data entries by level through the integer comparer.
 */
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{    
    public class MasteryLevelComparer : IntegerComparer<MasteryUIData>
    {
        protected override int GetValue(MasteryUIData data)
        {
            return data.Level;
        }
    }    
}

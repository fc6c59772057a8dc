/*
 * Non-combat mastery entry whose multiplier is A·L / (X·L + Y); with A 1, X 1 and Y 4, level 4
 * gives 0.5.
 */
using System;

namespace Game.Character.Scripts.Mastery
{
    [Serializable]
    public class NonCombatMasteryData : BaseMasteryData<NonCombatMasteryType>
    {
        public override float GetMultiplier()
        {
            int level = GetLevel();
            return FactorA * level / (FactorX * level + FactorY);
        }
    }
}

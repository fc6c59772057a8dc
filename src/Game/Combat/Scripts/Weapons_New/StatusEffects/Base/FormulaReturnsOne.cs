/*
 * Returns Factor for any argument, which is 1 unless the factor is changed; it is the default
 * formula for AttributeFormula and StatData.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaReturnsOne : BaseConstFormula
    {
        public override float Calculate(float arg)
        {
            return 1.0f * Factor;
        }

        public override string ToString()
        {
            return $"= {Factor} * 1.0f";
        }
    }
}

/*
 * Returns A times Factor for any argument, so the argument has no effect; A 5 at Factor 0.01 gives
 * 0.05.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaReturnsConst : BaseConstFormula
    {
        [SerializeField] 
        private float m_a;

        public override float Calculate(float arg)
        {
            return m_a * Factor;
        }

        public override string ToString()
        {
            return $"= {Factor} * A" + $" = {Factor} * {m_a}";
        }
    }
}

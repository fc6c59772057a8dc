/*
 * Computes (A * X ^ B + C) * Factor, so C is scaled by Factor too; A 1, B 0.5, C 2, X 16 and
 * Factor 0.01 give (4 + 2) * 0.01 = 0.06.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaPowerPlusConst : BaseFormula
    {
        [SerializeField] 
        private float m_a;

        [SerializeField] 
        private float m_b;

        [SerializeField] 
        private float m_c;

        public override float Calculate(float arg)
        {
            return (m_a * Mathf.Pow(arg, m_b) + m_c) * Factor;
        }
        
        public override string ToString()
        {
            return $"= {Factor} * A * X ^ B + C" 
                   + $" = {Factor} * {m_a} * X ^ {m_b} + {m_c}";
        }
    }
}

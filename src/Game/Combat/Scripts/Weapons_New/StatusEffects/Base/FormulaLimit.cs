/*
 * Computes Factor * A * X / (B * X + C), which tends to A / B for large X when B is nonzero; with
 * A 2, B 1, C 1 and Factor 1, X 3 gives 6 / 4 = 1.5.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaLimit : BaseFormula
    {
        [SerializeField] 
        private float m_a;

        [SerializeField] 
        private float m_b;

        [SerializeField] 
        private float m_c;

        public override float Calculate(float arg)
        {
            return m_a * arg / (m_b * arg + m_c) * Factor;
        }
        
        public override string ToString()
        {
            return $"= {Factor} * A * X \\ (B * X + C)" 
                   + $" = {Factor} * {m_a} * X \\ ({m_b} * X + {m_c})";
        }
    }
}

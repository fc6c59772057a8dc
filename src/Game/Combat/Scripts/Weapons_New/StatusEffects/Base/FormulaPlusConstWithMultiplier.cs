/*
 * Scales the argument by B, adds A and multiplies by Factor; A 2, B 3, X 4 and Factor 1 give 2 +
 * 12 = 14.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaPlusConstWithMultiplier : BaseFormula
    {
        [SerializeField] 
        private float m_a;

        [SerializeField] 
        private float m_b;

        public override float Calculate(float arg)
        {
            return (m_a + m_b * arg) * Factor;
        }
        
        public override string ToString()
        {
            return $"= {Factor} * (A + B * X)" 
                   + $" = {Factor} * ({m_a} + {m_b} * X)";
        }
    }
}

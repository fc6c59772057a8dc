/*
 * Adds the constant A to the argument and scales the sum by Factor; A 5, X 10 and Factor 0.01 give
 * 0.15.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaPlusConst : BaseFormula
    {
        [SerializeField] 
        private float m_a;

        public override float Calculate(float arg)
        {
            return (m_a + arg) * Factor;
        }
        
        public override string ToString()
        {
            return $"= {Factor} * (A + X)" 
                   + $" = {Factor} * ({m_a} + X)";
        }
    }
}

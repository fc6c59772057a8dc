/*
 * Raises the argument to the power B, then multiplies by A and Factor; A 2, B 2 and X 3 give 18 at
 * Factor 1. Through Mathf.Pow, a negative X with a fractional B yields NaN.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaPower : BaseFormula
    {
        [SerializeField] 
        private float m_a;

        [SerializeField] 
        private float m_b;

        public FormulaPower()
        {
        }
        
        /// <summary>
        /// Sets A and B in code; Factor keeps its default of 1.
        /// </summary>
        public FormulaPower(float a, float b) : base()
        {
            m_a = a;
            m_b = b;
        }

        public override float Calculate(float arg)
        {
            return m_a * Mathf.Pow(arg, m_b) * Factor;
        }
        
        public override string ToString()
        {
            return $"= {Factor} * A * X ^ B" 
                   + $" = {Factor} * {m_a} * X ^ {m_b}";
        }
    }
}

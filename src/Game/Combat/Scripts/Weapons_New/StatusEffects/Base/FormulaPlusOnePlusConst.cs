/*
 * Adds one and the constant A to the argument before scaling by Factor; A 0.2, X 0.1 and Factor 1
 * give 1.3.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public class FormulaPlusOnePlusConst : BaseFormula
    {
        [SerializeField] 
        private float m_a;

        public override float Calculate(float arg)
        {
            return (1.0f + m_a + arg) * Factor;
        }
        
        public override string ToString()
        {
            return $"= {Factor} * (1 + A + X)" 
                   + $" = {Factor} * (1 + {m_a} + X)";
        }
    }
}

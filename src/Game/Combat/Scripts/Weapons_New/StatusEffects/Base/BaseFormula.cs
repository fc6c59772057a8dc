/*
 * Base of the serializable formulas that map one float argument to a result, each scaling its
 * result by a serialized factor that starts at 1.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public abstract class BaseFormula
    {
        public abstract float Calculate(float arg);

        protected float Factor => m_factor;
        
        [SerializeField] 
        private float m_factor = 1.0f;
        
        /// <summary>
        /// Preset factor choices: 1 or 0.01, with either sign.
        /// </summary>
        private static IEnumerable ValueType = new ValueDropdownList<float>
        {
            {"+Decimal= 1", 1.0f},
            {"+Percentage= 0.01", 0.01f},
            {"-Decimal= -1", -1.0f},
            {"-Percentage= -0.01", -0.01f}
        };
    }
}

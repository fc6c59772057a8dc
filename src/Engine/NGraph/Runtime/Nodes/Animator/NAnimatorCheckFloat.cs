/*
 * Compares the animator float at Hash with m_checkValue using the selected CheckType, and
 * completes in the same tick through True or False.
 */
using System;
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("CheckFloat", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorCheckFloat : NAnimatorParamNode
    {
        [SerializeField] private float m_checkValue;
        /// <summary>
        /// Unity stores enum fields by their underlying integer, so reordering CheckType members
        /// changes which comparison existing assets use.
        /// </summary>
        [SerializeField] private CheckType m_checkType;
        
        [HideInInspector, SerializeField, Output(Name = "True", ShowDelay = false)] private NOutput m_trueOutput = new NOutput();
        [HideInInspector, SerializeField, Output(Name = "False", ShowDelay = false)] private NOutput m_falseOutput = new NOutput();

        [Serializable]
        private enum CheckType
        {
            EQUAL,
            MORE,
            LESS,
            MORE_EQUAL,
            LESS_EQUAL,
        }

        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            var currentValue = animator.GetFloat(Hash);
            // Starts false, so a CheckType value outside the five cases leaves through False.
            var result = false;
            
            switch (m_checkType)
            {
                case CheckType.LESS:
                    result = currentValue < m_checkValue;
                    break;
                case CheckType.MORE:
                    result = currentValue > m_checkValue;
                    break;
                case CheckType.EQUAL:
                    // EQUAL uses exact float equality, so a current value of 0.1000001 against a
                    // check value of 0.1 gives False.
                    result = currentValue == m_checkValue;
                    break;
                case CheckType.LESS_EQUAL:
                    result = currentValue <= m_checkValue;
                    break;
                case CheckType.MORE_EQUAL:
                    result = currentValue >= m_checkValue;
                    break;
            }

            return result
                ? NResult.COMPLETE.SetOutput(m_trueOutput)
                : NResult.COMPLETE.SetOutput(m_falseOutput);
        }
    }
}

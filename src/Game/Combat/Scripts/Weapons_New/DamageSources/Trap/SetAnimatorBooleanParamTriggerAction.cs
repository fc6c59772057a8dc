/*
 * Sets one named boolean parameter on an Animator to a fixed value on each Run, and finishes in
 * the same call by returning false.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SetAnimatorBooleanParamTriggerAction : BaseTriggerAction
    {
        [SerializeField] private Animator m_animator;
        [SerializeField] private string m_name;
        [SerializeField] private bool m_value;

        public override bool Run(Trigger trigger)
        {
            m_animator.SetBool(m_name, m_value);
            
            return false;
        }
    }
}

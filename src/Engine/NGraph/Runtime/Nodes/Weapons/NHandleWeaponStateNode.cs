/*
 * Routes flow by the WeaponState of the processor's IWeaponState target, completing in the same
 * call through Active, Enable or Disable to match.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Weapons
{
    [NNodeAttribute("Handle WeaponState", "Weapons", "#D4AC0D")]
    public class NHandleWeaponStateNode : NInputNode
    {
        [HideInInspector]
        [SerializeField]
        [Output(Name = "Enable", ShowDelay = false)]
        private NOutput m_enableOutput = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Disable", ShowDelay = false)]
        private NOutput m_disableOutput = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Active", ShowDelay = false)]
        private NOutput m_activeOutput = new NOutput();

        /// <summary>
        /// This output is reached only through the default case.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        [Output(Name = "None", ShowDelay = false)]
        private NOutput m_noneOutput = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            // The state is read on every Run, so repeated visits follow the target's state at that
            // moment.
            IWeaponState weaponState = NTarget.Get<IWeaponState>(processor);
            
            switch (weaponState.WeaponState)
            {
                case WeaponState.ACTIVE:
                    return NResult.COMPLETE.SetOutput(m_activeOutput);
                
                case WeaponState.ENABLE:
                    return NResult.COMPLETE.SetOutput(m_enableOutput);
                
                case WeaponState.DISABLE:
                    return NResult.COMPLETE.SetOutput(m_disableOutput);
                
                // Any value outside the three named cases completes through None, so every state
                // leaves by exactly one output.
                default:
                    return NResult.COMPLETE.SetOutput(m_noneOutput);
            }
        }
    }
}

/*
 * Branches a weapon graph on the WeaponInputData registered for the processor through NTarget. It
 * picks exactly one output and completes. If nothing is registered for the processor, Get throws
 * KeyNotFoundException.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Weapons
{
    [NNode("Handle WeaponInputData", "Weapons", "#D4AC0D")]
    public class NHandleWeaponInputDataNode : NInputNode
    {
        internal override NResult Run(NProcessor processor)
        {
            // The checks run in priority order: reload, then primary, then secondary, then none.
            // If IsReload and IsPrimary are both true, only Reload fires, and None fires only when
            // all three flags are false.
            var data = NTarget.Get<WeaponInputData>(processor);

            if (data.IsReload)
            {
                return NResult.COMPLETE.SetOutput(m_reloadOutput);
            }

            if (data.IsPrimary)
            {
                return NResult.COMPLETE.SetOutput(m_primaryOutput);
            }

            if (data.IsSecondary)
            {
                return NResult.COMPLETE.SetOutput(m_secondaryOutput);
            }

            return NResult.COMPLETE.SetOutput(m_noneOutput);
        }
        
        [SerializeField]
        [Output(Name = "Primary", ShowDelay = false)]
        [HideInInspector]
        private NOutput m_primaryOutput = new NOutput();
        
        [SerializeField]
        [Output(Name = "Secondary", ShowDelay = false)]
        [HideInInspector]
        private NOutput m_secondaryOutput = new NOutput();
        
        [SerializeField]
        [Output(Name = "Reload", ShowDelay = false)]
        [HideInInspector]
        private NOutput m_reloadOutput = new NOutput();
        
        [SerializeField]
        [Output(Name = "None", ShowDelay = false)]
        [HideInInspector]
        private NOutput m_noneOutput = new NOutput();
    }

}

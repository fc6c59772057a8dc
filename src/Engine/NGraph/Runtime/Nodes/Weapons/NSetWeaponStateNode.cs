/*
 * Assigns the serialized WeaponState to the processor's IWeaponState target and completes through
 * Output. The state-routing node reads the same property.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Weapons
{
    [NNodeAttribute("SetWeaponState", "Weapons", "#D4AC0D")]
    public class NSetWeaponStateNode : NIONode
    {
        [SerializeField]
        private WeaponState m_value;

        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<IWeaponState>(processor).WeaponState = m_value;
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}

/*
 * Calls Disable with the serialized enum value on the processor's IEnableDisable<T> target, then
 * completes through Output in the same call.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NDisableNode<T> : NIONode where T : Enum
    {
        [SerializeField]
        private T m_value;

        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<OperationGraph.Operations.Interfaces.IEnableDisable<T>>(processor).Disable(m_value);
            
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}

/*
 * Branches on whether the target's IAction<T> allows the serialized enum value. The interface is
 * looked up through NTarget on each Run, and the node leaves through True or False in the same
 * tick.
 */
using Engine.OperationGraph.Operations.Interfaces;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NIsActionAllowedNode<T> : NTFNode where T : System.Enum
    {
        [SerializeField]
        private T m_value;

        internal override NResult Run(NProcessor processor)
        {
            if (NTarget.Get<IAction<T>>(processor).IsActionAllowed(m_value))
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }
            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}

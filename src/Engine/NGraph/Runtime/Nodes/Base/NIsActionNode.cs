/*
 * Branches on the target's IIsAction<T>.IsAction for the serialized enum value. The interface is
 * looked up through NTarget on each Run, and the node finishes in one tick through True or False.
 */
using Engine.OperationGraph.Operations.Interfaces;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NIsActionNode<T> : NTFNode where T : System.Enum
    {
        [SerializeField] private T m_value;

        internal override NResult Run(NProcessor processor)
        {
            if (NTarget.Get<IIsAction<T>>(processor).IsAction(m_value))
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }
            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}

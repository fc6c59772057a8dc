/*
 * Branches on IEnableDisable<T>.IsEnabled for the serialized enum value. The target is looked up
 * through NTarget on each Run, and the node exits through True or False in the same tick.
 */
using Engine.OperationGraph.Operations.Interfaces;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NIsEnabled<T> : NTFNode where T : System.Enum
    {
        [SerializeField]
        private T m_value;

        internal override NResult Run(NProcessor processor)
        {
            if (NTarget.Get<IEnableDisable<T>>(processor).IsEnabled(m_value))
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }
            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}

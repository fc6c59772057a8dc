/*
 * Graph node that calls Action with its serialized enum value on the processor's IAction<T>
 * target. It stays RUNNING while Action returns true and completes through Output once it returns
 * false.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NActionNode<T> : NIONode where T : Enum
    {
        [SerializeField]
        private T m_value;

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Running")]
        private NOutput m_running = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            if (NTarget.Get<OperationGraph.Operations.Interfaces.IAction<T>>(processor).Action(m_value))
            {
                // If the Running output tests true, the node completes through it on the first
                // true result instead of waiting.
                if (m_running)
                {
                    return NResult.COMPLETE.SetOutput(m_running);
                }
                
                return NResult.RUNNING;
            }

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}

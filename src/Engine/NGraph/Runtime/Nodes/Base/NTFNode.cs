/*
 * Base for two-way nodes: it holds True and False outputs, both with ShowDelay off, and derived
 * Run methods choose between them in a single tick.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NTFNode : NInputNode
    {
        [SerializeField, Output(Name = "True", ShowDelay = false), HideInInspector] NOutput m_trueOutput = new NOutput();
        [SerializeField, Output(Name = "False", ShowDelay = false), HideInInspector] NOutput m_falseOutput = new NOutput();

        protected NOutput TrueOutput => m_trueOutput;
        protected NOutput FalseOutput => m_falseOutput;
    }
}

/*
 * Entry point for remote subgraphs: Run completes at once through Out, which starts the nodes
 * wired after it.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNode("REMOTE", "Base", "#387c44", false, false, false)]
    [Serializable]
    public class NRemoteNode : NInputNode
    {
        [SerializeField, HideInInspector, Output(Name = "Out")] NOutput m_output = new();

        internal override NResult Run(NProcessor processor)
        {
            return NResult.COMPLETE.SetOutput(m_output);
        }
    }
}

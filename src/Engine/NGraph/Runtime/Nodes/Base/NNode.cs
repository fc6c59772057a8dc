/*
 * Base ScriptableObject for graph nodes, carrying a serialized GUID; Run must be implemented,
 * while Begin and End default to doing nothing.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public abstract class NNode : ScriptableObject
    {
        public int GUID => m_guid;

        [SerializeField]
        private int m_guid;

        internal virtual void Begin(NProcessor processor) { }

        internal abstract NResult Run(NProcessor processor);

        internal virtual void End(NProcessor processor) { }
    }
}

/*
 * Asset holding a graph's parameter list and its entry nodes. Unity does not serialize
 * dictionaries, so the entry nodes are stored as a list of key/value pairs and rebuilt into a
 * lookup map after each deserialization.
 */
using System;
using System.Collections.Generic;
using Engine.NGraph.Runtime.Nodes;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [CreateAssetMenu(
        fileName = nameof(NGraphConfig),
        menuName = "NGraph/NGraphConfig",
        order = 0)]
    public class NGraphConfig : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<NParam> m_params = new List<NParam>();

        public IReadOnlyList<NParam> Params => m_params;
        
        /// <summary>
        /// Serializable key/value pair for one entry node.
        /// </summary>
        [Serializable]
        private struct EntryPair
        {
            [SerializeField]
            private int m_key;
            public int Key
            {
                get => m_key;
                set => m_key = value;
            }

            [SerializeField]
            private NEntryNode m_value;

            public NEntryNode Value
            {
                get => m_value;
                set => m_value = value;
            }
        }

        [SerializeField]
        private List<EntryPair> m_entryNodes;


        /// <summary>
        /// Not serialized; it stays empty until OnAfterDeserialize fills it from m_entryNodes.
        /// </summary>
        private Dictionary<int, NEntryNode> m_entryNodesMap = new Dictionary<int, NEntryNode>();
        public IReadOnlyDictionary<int, NEntryNode> EntryNodes => m_entryNodesMap;

        /// <summary>
        /// Throws KeyNotFoundException if no pair has key 0.
        /// </summary>
        public NEntryNode EntryNode => EntryNodes[0];

        private void UpdateEntryNodes()
        {
            m_entryNodesMap.Clear();
            foreach (var nodePair in m_entryNodes)
            {
                // Add throws ArgumentException on a duplicate key, so keys in the list must be
                // unique.
                m_entryNodesMap.Add(nodePair.Key, nodePair.Value);
            }
        }

        /// <summary>
        /// Empty because the list is the serialized form and the map is never written back into it.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            UpdateEntryNodes();
        }
    }
}

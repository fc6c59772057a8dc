/*
 * Holds mission objectives as a directed graph of runtime Node objects linked through Next and
 * RestartNode, with a list of start nodes. The links are not serialized directly:
 * OnBeforeSerialize flattens them into SerializableNode entries holding list indices, and
 * OnAfterDeserialize rebuilds the links from those indices. Editing works on the runtime lists,
 * and GetNodesOrderedByDepth walks them breadth first from the start nodes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;

namespace Oblelin.Game.Combat.Missions
{
    [Serializable]
    public class MissionObjectivesGraph : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Serialized mirror of the runtime nodes; each entry's list position is the index that
        /// Next, RestartNode and m_startNodes refer to.
        /// </summary>
        [SerializeField] private List<SerializableNode> m_nodes = new List<SerializableNode>();
        [SerializeField] private List<int> m_startNodes = new List<int>();

        private List<Node> m_runtimeNodes = new List<Node>();
        private List<Node> m_runtimeStartNodes = new List<Node>();

        public List<Node> Nodes => m_runtimeNodes;

        public List<Node> StartNodes => m_runtimeStartNodes;
        
        public class Node
        {
            public MissionObjectiveConfig Value { get; set; }
            public Vector2 NodePosition { get; set; }

            public Node RestartNode { get; set; }

            public List<Node> Next { get; } = new List<Node>();

            public Node(MissionObjectiveConfig value = null) => Value = value;
        }

        [Serializable]
        private class SerializableNode
        {
            [SerializeField] private MissionObjectiveConfig m_value;
            [SerializeField] private List<int> m_next = new List<int>();
            [SerializeField] private Vector2 m_nodePosition;
            /// <summary>
            /// Holds -1 when the node has no restart node.
            /// </summary>
            [SerializeField] private int m_restartNode;

            public MissionObjectiveConfig Value => m_value;
            public List<int> Next => m_next;
            public Vector2 NodePosition => m_nodePosition;

            public int RestartNode { get => m_restartNode; set => m_restartNode = value; }

            /// <summary>
            /// Copies only the config and position; OnBeforeSerialize fills in the Next and
            /// RestartNode indices afterwards.
            /// </summary>
            public SerializableNode(Node source)
            {
                m_value = source.Value;
                m_nodePosition = source.NodePosition;
            }
        }
        
        /// <summary>
        /// Empties only the serialized list; the runtime nodes stay, and the next OnBeforeSerialize
        /// rebuilds m_nodes from them.
        /// </summary>
        public void Clear()
        {
            m_nodes.Clear();
        }
        
        [CanBeNull]
        public Node GetNodeByConfig(MissionObjectiveConfig config)
        {
            // Compares configs by reference and returns the first match, or null when no node
            // holds that config.
            foreach(Node node in m_runtimeNodes)
            {
                if (node.Value == config)
                {
                    return node;
                }
            }

            return null;
        }
        
        public void RemoveNode(Node node)
        {
            // Links to the node in every Next list and restart link are cleared first, because
            // serialization looks up each linked node's index and would throw KeyNotFoundException
            // for a node no longer in the list.
            foreach (var runtimeNode in m_runtimeNodes)
            {
                runtimeNode.Next.Remove(node);
                if (runtimeNode.RestartNode == node)
                {
                    runtimeNode.RestartNode = null;
                }
            }

            m_runtimeNodes.Remove(node);
            m_runtimeStartNodes.Remove(node);
        }
        
        public void OnBeforeSerialize()
        {
            m_nodes.Clear();
            m_startNodes.Clear();
            
            Dictionary<Node, int> indexLookup = new Dictionary<Node, int>();
            // The first pass fixes every node's index, so the second pass can also resolve links
            // to nodes later in the list.
            for (int i = 0; i < m_runtimeNodes.Count; ++i)
            {
                Node node = m_runtimeNodes[i];
                SerializableNode serializableNode = new SerializableNode(node);
                m_nodes.Add(serializableNode);
                indexLookup.Add(node, i);
            }

            for (int i = 0; i < m_runtimeNodes.Count; ++i)
            {
                Node node = m_runtimeNodes[i];
                // For nodes A, B, C where A links to C and restarts at B, entry 0 gets Next [2]
                // and RestartNode 1.
                m_nodes[i].RestartNode = node.RestartNode != null ? indexLookup[node.RestartNode] : -1;
                foreach (Node nextNode in node.Next)
                {
                    m_nodes[i].Next.Add(indexLookup[nextNode]);
                }
            }

            foreach (Node node in m_runtimeStartNodes)
            {
                m_startNodes.Add(indexLookup[node]);
            }
        }

        public void OnAfterDeserialize()
        {
            m_runtimeNodes.Clear();
            m_runtimeStartNodes.Clear();
            
            foreach (SerializableNode serializableNode in m_nodes)
            {
                // Every node is created before any link is set, so indices that point forward
                // still resolve.
                Node node = new Node(serializableNode.Value);
                m_runtimeNodes.Add(node);
            }
            
            for (int i = 0; i < m_nodes.Count; ++i)
            {
                SerializableNode serializableNode = m_nodes[i];
                Node node = m_runtimeNodes[i];
                node.NodePosition = serializableNode.NodePosition;
                // Out-of-range indices, including the -1 written for no restart node, are skipped
                // instead of linked.
                if (serializableNode.RestartNode >= 0 && serializableNode.RestartNode < m_nodes.Count)
                {
                    node.RestartNode = m_runtimeNodes[serializableNode.RestartNode];
                }

                foreach (int nextIndex in serializableNode.Next)
                {
                    if (nextIndex >= 0 && nextIndex < m_nodes.Count)
                    {
                        node.Next.Add(m_runtimeNodes[nextIndex]);
                    }
                }
            }

            foreach (int startIndex in m_startNodes)
            {
                // Start indices are used as stored, with no range check.
                m_runtimeStartNodes.Add(m_runtimeNodes[startIndex]);
            }
        }

        public List<Node> GetNodesOrderedByDepth()
        {
            // Start nodes are listed first, whatever their ShowInMissionTracker flag.
            List<Node> result = new List<Node>(m_runtimeStartNodes);
            HashSet<Node> visited = new HashSet<Node>(m_runtimeStartNodes);
            
            Queue<Node> queue = new Queue<Node>(m_runtimeStartNodes);

            while (queue.Count > 0)
            {
                Node n = queue.Dequeue();
                
                foreach (Node nn in n.Next)
                {
                    // Visited nodes are skipped, so cycles and shared successors are handled once.
                    if (visited.Contains(nn))
                    {
                        continue;
                    }

                    // Hidden nodes are still queued, so the nodes after them are reached; for S →
                    // A (hidden) → B the result is S, B.
                    if (nn.Value.ShowInMissionTracker)
                    {
                        result.Add(nn);
                    }
                    queue.Enqueue(nn);
                    visited.Add(nn);
                }
            }

            return result;
        }
    }
}

/*
 * Defines a graph asset, an executor that runs a copy of it, and the shared state between the two.
 * The asset holds a list of nodes, a start node that is always in that list, and a blackboard of
 * named properties. Run creates an Executor, which instantiates a copy of the asset and binds its
 * property nodes. It then writes the caller's values into the copy's blackboard and steps from the
 * start node through each ExecutionNode's returned successor. Dispose unbinds and destroys the
 * copy, so the required order is construct, SetProperties, Run, then Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine.Database;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// A graph asset made of nodes and a blackboard of properties.
    /// </summary>
    public class Graph : DatabaseObject
    {
        #region Private Fields
        [OdinSerializeAttribute]
        private StartNode m_startNode;

        [OdinSerializeAttribute]
        private Blackboard m_blackboard = new Blackboard();

        [OdinSerializeAttribute]
        private List<Node> m_nodes = new List<Node>();
        #endregion

        #region Properties
        /// <summary>
        /// All the nodes contained in the graph.
        /// </summary>
        public IReadOnlyList<Node> Nodes => m_nodes;

        /// <summary>
        /// The blackboard holding the graph properties.
        /// </summary>
        public Blackboard Blackboard => m_blackboard;
        #endregion

        #region Unity Methods
        /// <summary>
        /// A newly created asset gets a start node here. The start node is also added to m_nodes so
        /// that it appears in Nodes like any other node.
        /// </summary>
        private void OnEnable()
        {
            if (m_startNode == null)
            {
                m_startNode = new StartNode();
                m_nodes.Add(m_startNode);
            }

            if (m_blackboard == null)
            {
                m_blackboard = new Blackboard();
            }
        }
        #endregion

        #region Public Methods
        public void AddNode(Node newNode)
        {
            m_nodes.Add(newNode);
        }

        /// <summary>
        /// Remove a node from the graph. The start node can not be removed.
        /// </summary>
        public bool RemoveNode(Node toRemove)
        {
            // The start node cannot be removed because Executor.Run always begins from
            // m_startNode.
            if (toRemove == m_startNode)
            {
                return false;
            }

            m_nodes.Remove(toRemove);
            return true;
        }

        /// <summary>
        /// Removes all the null nodes and null blackboard properties.
        /// </summary>
        public void Sanitize()
        {
            m_nodes.RemoveAll((n) => n == null);
            Blackboard.Sanitize();
        }

        public Executor CreateExecutor()
        {
            return new Executor(this);
        }

        /// <summary>
        /// Run a copy of the graph with the given properties.
        /// </summary>
        public async Task Run(params Property[] properties)
        {
            // Executor.Run catches exceptions from nodes, so a failing node still lets Dispose run
            // and destroy the copy.
            Executor executor = CreateExecutor();
            executor.SetProperties(properties);
            await executor.Run();
            executor.Dispose();
        }
        #endregion

        /// <summary>
        /// Runs an instantiated copy of a graph.
        /// </summary>
        public class Executor : IDisposable
        {
            #region Private Fields
            private Graph m_target;
            private bool m_cancel;
            private ExecutionNode m_currentNode;
            #endregion

            #region Properties
            public bool IsRunning { get; private set; }

            public bool IsPaused { get; private set; }
            #endregion

            #region Constructors
            public Executor(Graph sourceAsset)
            {
                // The executor works on an instantiated copy, so blackboard writes and node flag
                // changes during a run stay on the copy and leave the source asset untouched.
                m_target = UnityEngine.Object.Instantiate(sourceAsset);
                IsRunning = false;
                IsPaused = false;

                foreach (Node node in m_target.Nodes)
                {
                    // Node entries can be null (Sanitize exists to strip them), so they are
                    // skipped before binding.
                    if (node != null && node is PropertyNode propertyNode)
                    {
                        propertyNode.Bind();
                    }
                }
            }
            #endregion

            #region Public Methods
            public void SetProperties(params Property[] properties)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    m_target.Blackboard.SetValue(properties[i]);
                }
            }

            public async Task Run()
            {
                // Reset clears the Paused, Canceled and Interrupted flags left over from a
                // previous run of this executor.
                foreach (Node node in m_target.Nodes)
                {
                    if (node != null)
                    {
                        node.Reset();
                    }
                }

                IsRunning = true;
                m_currentNode = m_target.m_startNode;

                // The loop also ends when play mode stops, because Application.isPlaying then
                // turns false.
                while (m_currentNode != null && Application.isPlaying)
                {
                    try
                    {
                        // After Stop, every node reached from here on is marked canceled before it
                        // executes, so nodes such as Wait skip their delay and the chain drains
                        // quickly until it ends.
                        if (m_cancel)
                        {
                            m_currentNode.Cancel();
                        }

                        // A pause takes effect only between nodes: a node that is already awaiting
                        // inside Execute keeps running, and the loop then yields once per frame
                        // until Resume.
                        if (IsPaused)
                        {
                            await Task.Yield();
                            continue;
                        }

                        // A null result ends the run, because the loop condition checks
                        // m_currentNode.
                        m_currentNode = await m_currentNode.Execute();

                        // Stop when the next node is not part of this graph.
                        if (!m_target.m_nodes.Contains(m_currentNode))
                        {
                            m_currentNode = null;
                        }
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                        break;
                    }
                }

                IsRunning = false;
            }

            public async Task Stop()
            {
                m_currentNode?.Cancel();
                m_cancel = true;
                // Stop returns only after Run has cleared IsRunning. Resetting m_cancel afterwards
                // lets the same executor run again.
                await TaskUtils.WaitUntil(() => !IsRunning);
                m_cancel = false;
            }

            public void Pause()
            {
                if (IsPaused)
                {
                    return;
                }

                m_currentNode?.Pause();
                IsPaused = true;
            }

            public void Resume()
            {
                if (!IsPaused)
                {
                    return;
                }

                m_currentNode?.Resume();
                IsPaused = false;
            }

            public void Dispose()
            {
                foreach (Node node in m_target.Nodes)
                {
                    if (node is PropertyNode propertyNode)
                    {
                        propertyNode.Release();
                    }
                }

                // Destroy is deferred and is meant for play mode, so outside play mode
                // DestroyImmediate is used instead.
                if (Application.isPlaying)
                {
                    UnityEngine.Object.Destroy(m_target);
                    return;
                }

                UnityEngine.Object.DestroyImmediate(m_target);
            }
            #endregion
        }
    }
}

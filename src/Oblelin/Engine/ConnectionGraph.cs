/*
 * Keeps an undirected graph of integer node ids as an adjacency list, storing each edge in both
 * endpoints' lists. Nodes exist only as dictionary keys created by AddEdge, and RemoveEdge leaves
 * them in place even when their list empties. Reachability is answered by recursive depth-first
 * walks over that dictionary, for one node, for every node, or for one source and target pair.
 */
using System.Collections.Generic;

namespace Oblelin.Engine
{
    public class ConnectionGraph
    {
        private IDictionary<int, IList<int>> m_connections;

        public ConnectionGraph()
        {
            m_connections = new Dictionary<int, IList<int>>();
        }

        public ConnectionGraph(ConnectionGraph other)
        {
            // The dictionary copy still shares the source's lists, so the loop replaces each one
            // with a fresh list; edits to the copy then never reach the original.
            m_connections = new Dictionary<int, IList<int>>(other.m_connections);
            foreach (KeyValuePair<int, IList<int>> connectionPair in other.m_connections)
            {
                m_connections[connectionPair.Key] = new List<int>(connectionPair.Value);
            }
        }

        public ConnectionGraph(int capacity)
        {
            m_connections = new Dictionary<int, IList<int>>(capacity);
        }

        public void AddEdge(int src, int dst)
        {
            if (!m_connections.TryGetValue(src, out IList<int> srcConnections))
            {
                srcConnections = new List<int>();
                m_connections.Add(src, srcConnections);
            }

            if (!m_connections.TryGetValue(dst, out IList<int> dstConnections))
            {
                dstConnections = new List<int>();
                m_connections.Add(dst, dstConnections);
            }

            // Both contains checks keep the lists free of duplicates; for a self-edge like
            // AddEdge(3, 3), both lookups return one list, so 3 is added once.
            if (!srcConnections.Contains(dst))
            {
                srcConnections.Add(dst);
            }

            if (!dstConnections.Contains(src))
            {
                dstConnections.Add(src);
            }
        }

        public void RemoveEdge(int src, int dst)
        {
            if (m_connections.TryGetValue(src, out IList<int> srcConnections))
            {
                srcConnections.Remove(dst);
            }

            if (m_connections.TryGetValue(dst, out IList<int> dstConnections))
            {
                dstConnections.Remove(src);
            }
        }

        /// <summary>
        /// Marks the node before following its neighbours so cycles stop the recursion; an id that
        /// is not a key makes the dictionary indexer throw.
        /// </summary>
        private void GetConnections(int id, HashSet<int> visited, ref HashSet<int> results)
        {
            visited.Add(id);
            results.Add(id);
            foreach (int connection in m_connections[id])
            {
                if (!visited.Contains(connection))
                {
                    GetConnections(connection, visited, ref results);
                }
            }
        }

        public HashSet<int> GetConnections(int id)
        {
            HashSet<int> visited = new HashSet<int>();
            HashSet<int> results = new HashSet<int>();
            GetConnections(id, visited, ref results);
            return results;
        }

        public IDictionary<int, HashSet<int>> GetConnections()
        {
            Dictionary<int, HashSet<int>> result = new Dictionary<int, HashSet<int>>();
            // Every node gets a separate walk and set, so nodes in one component receive equal but
            // distinct sets.
            foreach (KeyValuePair<int, IList<int>> pair in m_connections)
            {
                HashSet<int> visited = new HashSet<int>();
                result[pair.Key] = visited;

                HashSet<int> results = new HashSet<int>();
                // Both sets collect the same ids here, so the set stored in the result is filled
                // by this call.
                GetConnections(pair.Key, results, ref visited);
            }

            return result;
        }

        public bool IsConnected(int src, int dst)
        {
            HashSet<int> visited = new HashSet<int>();
            // Equal ids count as connected even when the id is not in the graph.
            if (src == dst)
            {
                return true;
            }

            return IsConnected(src, dst, visited);
        }

        /// <summary>
        /// Checks each neighbour against the target before recursing, so a direct edge returns
        /// without a deeper walk; an unknown source returns false.
        /// </summary>
        private bool IsConnected(int src, int dst, HashSet<int> visited)
        {
            visited.Add(src);
            if (m_connections.TryGetValue(src, out IList<int> connections))
            {
                foreach (int connection in connections)
                {
                    if (connection == dst)
                    {
                        return true;
                    }
                    if (!visited.Contains(connection) && IsConnected(connection, dst, visited))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes all edges and nodes from the graph
        /// </summary>
        public void Clear()
        {
            m_connections.Clear();
        }
    }
}

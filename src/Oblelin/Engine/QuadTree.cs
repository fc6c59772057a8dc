/*
 * Point quadtree over the XZ plane that stores positions and payloads in two flat arrays shared by
 * all nodes, each node owning a fixed-size slice of them. The tree hands out slices by advancing a
 * cursor by maxItemsPerNode, and a node that overflows splits into four children, giving its own
 * slice to the first child and taking three new slices for the others. Queries walk the nodes
 * whose bounds meet a circle or rectangle and test each stored point.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Mathematics;


namespace Oblelin.Engine
{
    public class QuadTree<T>
    {
        public int ItemsCount { get; private set; }
        /// <summary>
        /// Fraction of the arrays handed out as node slices, not of filled slots: capacity 100 with
        /// maxItemsPerNode 10 after one split gives 40 / 100 = 0.4.
        /// </summary>
        public float Utilization => (float) m_slicePosition / m_items.Length;

        private QuadTreeNode<T> m_root;
        private float3[] m_items;
        private T[] m_data;
        private int m_slicePosition;
        private readonly int m_maxItemsPerNode;

        public QuadTree(float2 min, float2 size, int capacity, int maxItemsPerNode = 10)
        {
            // Capacity must cover every slice ever handed out: the root takes one and each split
            // three more, so capacity 100 with 10 per node allows (100 - 10) / 30 = 3 splits.
            m_items = new float3[capacity];
            m_data = new T[capacity];
            m_maxItemsPerNode = maxItemsPerNode;
            m_root = new QuadTreeNode<T>(min, size, maxItemsPerNode, m_items, m_data, GetSlice(), GetSlice);
        }

        /// <summary>
        /// Returns the current cursor and advances it by one node's slice; slices are never given
        /// back.
        /// </summary>
        private int GetSlice()
        {
            var value = m_slicePosition;
            m_slicePosition += m_maxItemsPerNode;
            return value;
        }

        public void AddItem(float3 item, T data)
        {
            // Checks the point's X and Z against the root rectangle; points outside are ignored
            // and not counted.
            if (!m_root.IsPointInBounds(item))
            {
                return;
            }

            m_root.AddItem(item, data);
            ItemsCount++;
        }

        public void RemoveItem(T data)
        {
            // Count drops only when a match was found; nodes compare payloads with Equals and
            // remove at most one entry each.
            if (m_root.RemoveItem(data))
            {
                ItemsCount--;
            }
        }

        /// <summary>
        /// The returned NativeList uses the given allocator and belongs to the caller to dispose.
        /// </summary>
        public NativeList<float3> QueryPoints(float3 center, float radius, Allocator allocator)
        {
            var result = new NativeList<float3>(allocator);
            m_root.QueryPoints(center, radius, ref result);
            return result;
        }

        public void QueryData(float3 center, float radius, List<T> result)
        {
            m_root.QueryData(center, radius, result);
        }
        
        public void QueryData(float2 min, float2 max, List<T> result)
        {
            m_root.QueryData(min, max, result);
        }
        
        /// <summary>
        /// Drops the arrays and the node tree; the instance cannot be queried or changed
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            m_items = null;
            m_data = null;
            m_root.Dispose();
            m_root = null;
        }
    }

    /// <summary>
    /// Holds points directly until it splits; after that its own count is zero and every add is
    /// routed to a child through m_addItem.
    /// </summary>
    internal class QuadTreeNode<T>
    {
        /// <summary>
        /// Bounds in the XZ plane; the y component of these float2 values holds world Z.
        /// </summary>
        private readonly float2 m_min, m_max, m_size, m_center;

        /// <summary>
        /// Half the shorter side and half the diagonal, the radii of the circles inscribed in and
        /// enclosing the rectangle, used by IntersectCircle; a 10 by 4 node gives 2 and about 5.39.
        /// </summary>
        private readonly float m_innerRadius;
        private readonly float m_outerRadius;

        private readonly int m_maxItemsCount;
        private int m_itemsCount;
        private float3[] m_items;
        private T[] m_data;

        private bool m_devided;
        private QuadTreeNode<T>[] m_children = new QuadTreeNode<T>[4];
        private int m_startIndex;
        /// <summary>
        /// Starts as AddSelf and is switched to AddToChildren when the node splits.
        /// </summary>
        private System.Action<float3, T> m_addItem;
        private readonly System.Func<int> m_getSlice;

        public QuadTreeNode(float2 min, float2 size, int maxItemsCount, float3[] items, T[] data, int startIndex, System.Func<int> getSlice)
        {
            m_startIndex = startIndex;
            
            m_min = min;
            m_size = size;
            m_max = min + size;

            float2 extents = size * 0.5f;
            m_center = min + extents;
            
            m_innerRadius = math.min(extents.x, extents.y);
            m_outerRadius = math.sqrt(math.dot(extents, extents));
            
            m_maxItemsCount = maxItemsCount;
            m_addItem = AddSelf;
            m_items = items;
            m_data = data;
            m_getSlice = getSlice;
        }

        public bool RemoveItem(T data)
        {
            for (int i = 0; i < m_itemsCount; i++)
            {
                var curr = m_data[m_startIndex + i];
                if (data.Equals(curr))
                {
                    // Swap-remove: the slice's last entry fills the hole, so order within a node
                    // is not kept.
                    m_data[m_startIndex + i] = m_data[m_startIndex + m_itemsCount - 1];
                    m_items[m_startIndex + i] = m_items[m_startIndex + m_itemsCount - 1];
                    m_itemsCount--;
                    return true;
                }
            }

            // All four children are searched even after a match, so one entry per child can be
            // removed.
            bool removed = m_children[0]?.RemoveItem(data) == true;
            removed |= m_children[1]?.RemoveItem(data) == true;
            removed |= m_children[2]?.RemoveItem(data) == true;
            removed |= m_children[3]?.RemoveItem(data) == true;

            return removed;
        }
        
        public void AddItem(float3 item, T data)
        {
            m_addItem(item, data);
        }

        private void AddSelf(float3 item, T data)
        {
            if (m_itemsCount < m_maxItemsCount)
            {
                m_items[m_startIndex + m_itemsCount] = item;
                m_data[m_startIndex + m_itemsCount] = data;
                m_itemsCount++;
            }
            else
            {
                // Full node: split into quadrants. Child 0 reuses this node's slice; while the
                // loop below re-adds the stored points, child 0 writes each at an index no greater
                // than the one just read, so nothing unread is overwritten.
                float2 halfSize = m_size * 0.5f;

                m_children[0] = new QuadTreeNode<T>(m_min, halfSize, m_maxItemsCount, m_items, m_data, m_startIndex, m_getSlice);
                // Index order matches AddToChildren, where bit 1 is the X half and bit 0 the Z
                // half: child 1 is upper Z, child 2 upper X, child 3 both.
                m_children[1] = new QuadTreeNode<T>(m_min + new float2(0, halfSize.y), halfSize, m_maxItemsCount, m_items, m_data, m_getSlice(), m_getSlice);
                m_children[2] = new QuadTreeNode<T>(m_min + new float2(halfSize.x, 0), halfSize, m_maxItemsCount, m_items, m_data, m_getSlice(), m_getSlice);
                m_children[3] = new QuadTreeNode<T>(m_min + halfSize, halfSize, m_maxItemsCount, m_items, m_data, m_getSlice(), m_getSlice);

                int max = m_startIndex + m_itemsCount;
                for (int i = m_startIndex; i < max; i++)
                {
                    AddToChildren(m_items[i], m_data[i]);
                }

                AddToChildren(item, data);
                // The node's slice now belongs to child 0, so the node keeps no items of its own.
                m_itemsCount = 0;

                m_devided = true;
                m_addItem = AddToChildren;
            }
        }

        public bool IsPointInBounds(float3 item)
        {
            return item.x >= m_min.x && item.z >= m_min.y &&
                   item.x < m_max.x && item.z < m_max.y;
        }

        private static bool IsPointInBounds(float2 item, float2 min, float2 max)
        {
            return item.x >= min.x && item.y >= min.y &&
                   item.x < max.x && item.y < max.y;
        }

        private void AddToChildren(float3 item, T data)
        {
            // Points exactly on a center line go to the upper half: x equal to center.x with z
            // below center gives index 1 << 1 | 0 = 2.
            int x = item.x >= m_center.x ? 1 : 0;
            int z = item.z >= m_center.y ? 1 : 0;
            int index = x << 1 | z;
            m_children[index].AddItem(item, data);
        }

        private bool IntersectCircle(float3 center, float radius)
        {
            var centerXZ = center.xz;
            // Quick reject: a circle farther than its radius plus the enclosing radius cannot
            // touch the rectangle.
            float outerIntersectionRadius = radius + m_outerRadius;
            outerIntersectionRadius *= outerIntersectionRadius;
            if (math.distancesq(centerXZ, m_center) > outerIntersectionRadius)
            {
                return false;
            }

            float innerIntersectionRadius = radius + m_innerRadius;
            innerIntersectionRadius *= innerIntersectionRadius;
            // Quick accept: a circle closer than its radius plus the inscribed radius must overlap
            // it.
            if (math.distancesq(centerXZ, m_center) < innerIntersectionRadius)
            {
                return true;
            }

            // Otherwise the circle's point nearest the node center, along the line between the two
            // centers, is tested against the bounds.
            var dir = math.normalize(m_center - centerXZ);

            return IsPointInBounds(centerXZ + dir * radius, m_min, m_max);
        }

        private bool IntersectRect(float2 min, float2 max)
        {
            // Strict comparisons: rectangles that only share an edge do not count as intersecting.
            return max.x > m_min.x && min.x < m_max.x && max.y > m_min.y && min.y < m_max.y;
        }

        public void QueryPoints(float3 center, float radius, ref NativeList<float3> result)
        {
            if (!IntersectCircle(center, radius))
            {
                return;
            }

            float sqrRadius = radius * radius;

            int max = m_startIndex + m_itemsCount;
            for (int i = m_startIndex; i < max; i++)
            {
                var curr = m_items[i];
                // Distance uses only X and Z, and points exactly at the radius are excluded.
                if (math.distancesq(curr.xz, center.xz) < sqrRadius)
                {
                    result.Add(in curr);
                }
            }

            // A split node's own count is zero, so the loop above adds nothing and results come
            // from the children.
            if (m_devided)
            {
                foreach (var node in m_children)
                {
                    node.QueryPoints(center, radius, ref result);
                }
            }
        }
        
        public void QueryData(float3 center, float radius, List<T> result)
        {
            if (!IntersectCircle(center, radius))
            {
                return;
            }

            float sqrRadius = radius * radius;

            int max = m_startIndex + m_itemsCount;
            for (int i = m_startIndex; i < max; i++)
            {
                var curr = m_items[i];
                if (math.distancesq(curr.xz, center.xz) < sqrRadius)
                {
                    result.Add(m_data[i]);
                }
            }

            if (m_devided)
            {
                foreach (var node in m_children)
                {
                    node.QueryData(center, radius, result);
                }
            }
        }
        
        /// <summary>
        /// For each point, min is inclusive and max exclusive, as in IsPointInBounds.
        /// </summary>
        public void QueryData(float2 min, float2 max, List<T> result)
        {
            if (!IntersectRect(min, max))
            {
                return;
            }

            int n = m_startIndex + m_itemsCount;
            for (int i = m_startIndex; i < n; i++)
            {
                var curr = m_items[i];
                if (IsPointInBounds(curr.xz, min, max))
                {
                    result.Add(m_data[i]);
                }
            }

            if (m_devided)
            {
                foreach (var node in m_children)
                {
                    node.QueryData(min, max, result);
                }
            }
        }

        public void Dispose()
        {
            m_items = null;
            if (m_devided)
            {
                foreach (var node in m_children)
                {
                    node.Dispose();
                }

                m_children = null;
            }
        }
    }
}

/*
 * Scene-wide singleton that holds attraction points in a quad tree covering the XZ extent of
 * m_bounds, built in OnAwake. Points add themselves by their position at that moment. Callers pass
 * a list that gets filled with the points within a radius of a position.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AttractionPointManager : MonoSingleton<AttractionPointManager>
    {
        private const int MAX_POINTS = 1000;
        [SerializeField] private Bounds m_bounds;
        private QuadTree<AttractionPoint> m_attractionPointTree;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Only X and Z are used, so the tree indexes the horizontal plane and ignores height.
            Unity.Mathematics.float2 extents = new Unity.Mathematics.float2(m_bounds.extents.x, m_bounds.extents.z);
            // The tree takes its min corner and size, so it covers m_bounds; for extents 50 by 40
            // the third argument is 2000.
            m_attractionPointTree = new QuadTree<AttractionPoint>(new Unity.Mathematics.float2(m_bounds.min.x, m_bounds.min.z), extents * 2f, (int)(extents.x * extents.y), MAX_POINTS);
        }

        public void AddAttractionPoint(AttractionPoint attractionPoint)
        {
            m_attractionPointTree.AddItem(attractionPoint.transform.position, attractionPoint);
        }
        public void RemoveAttractionPoint(AttractionPoint attractionPoint)
        {
        }

        public void GetAttractionPoints(Vector3 position, float radius, List<AttractionPoint> points)
        {
            // Results are written into the caller-supplied list rather than a new one.
            m_attractionPointTree.QueryData(position, radius, points);
        }

        private void OnDrawGizmosSelected()
        {
            // Editor-only outline of m_bounds, shown while this object is selected.
            Gizmos.DrawWireCube(m_bounds.center, m_bounds.extents);
        }
    }
}

/*
 * Sizes a navmesh box obstacle and a flow field obstacle to fit the object's rendered meshes once
 * on Start. It turns both off when there are no mesh renderers or the fitted box is small. Rigid
 * body events only ever turn off the navmesh obstacle: death does so directly, and losing static
 * state routes to the same handler.
 */
using UnityEngine;
using UnityEngine.AI;
using Oblelin.Game.AI.Flowfield;
using Fracturing;

namespace Oblelin.Game.AI
{
    public class DNavMeshObstacle : DRigidBodyEventsHandler
    {
        [SerializeField] private NavMeshObstacle m_obstacle;
        [SerializeField] private FlowFieldObstacle m_flowFieldObstacle;
        
        private const float MIN_VOLUME = 0.5f; 
        
        private void Start()
        {
            UpdateObstacle();
        }

        private void UpdateObstacle()
        {
            MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();

            if (meshRenderers.Length == 0)
            {
                m_obstacle.enabled = false;
                m_flowFieldObstacle.enabled = false;
                return;
            }

            // Starting from a zero-size box at the pivot keeps the pivot inside the result even
            // when the meshes sit away from it.
            Bounds bounds = new Bounds(transform.position, Vector3.zero);

            for (int i = 0; i < meshRenderers.Length; i++)
            {
                bounds.Encapsulate(meshRenderers[i].bounds);
            }

            // Extents are half sizes, so the product is an eighth of the box volume; a 2 by 2 by 2
            // box gives 1, which passes the 0.5 threshold.
            bool isBig = bounds.extents.x * bounds.extents.y * bounds.extents.z > MIN_VOLUME;
            if (isBig)
            {
                Vector3 size = bounds.size;
                m_flowFieldObstacle.UpdateScale(size);

                // The flow field obstacle has already taken the world size, but the navmesh box
                // size is in local units, so a world size of 4 on an object with lossy scale 2
                // becomes 2.
                size.x /= transform.lossyScale.x;
                size.y /= transform.lossyScale.y;
                size.z /= transform.lossyScale.z;

                m_obstacle.size = size;
                m_obstacle.center = Vector3.zero;
                
                m_flowFieldObstacle.enabled = true;
                m_obstacle.enabled = true;
            }
            else
            {
                m_obstacle.enabled = false;
                m_flowFieldObstacle.enabled = false;
                m_flowFieldObstacle.enabled = false;
            }
        }

        protected override void OnActivatedEvent()
        {
        }

        protected override void OnNoStaticEvent()
        {
            OnDeadEvent();
        }

        protected override void OnDeadEvent()
        {
            m_obstacle.enabled = false;
        }

        protected override void OnStaticEvent()
        {
        }
    }
}

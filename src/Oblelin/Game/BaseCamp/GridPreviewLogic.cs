using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// Moves this object to the grid position under the mouse, raised by m_offset.
    /// </summary>
    public class GridPreviewLogic : MonoBehaviour
    {
        [SerializeField] private Vector3 m_offset = new(0, 0.5f, 0);
        private EntityQuery m_query;
        private void OnEnable()
        {
            // The query is created on enable and disposed on disable so it lives only while the
            // component is active.
            m_query = ECS.GetEntityQuery(new()
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<MouseGridPositionComponent>()
                },
            });
        }

        private void OnDisable()
        {
            m_query.Dispose();
        }

        void Update()
        {
            // When the mouse leaves the grid the preview stays at its last position, as it does in
            // the frame its state left, whose preview entity is gone before this object is.
            if (m_query.TryGetFirst(out MouseGridPositionComponent data) && data.IsMouseOnGrid)
            {
                transform.position = data.WorldPosition;
                transform.position += m_offset;
            }
        }
    }
}

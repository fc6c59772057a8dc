/*
 * Resizes an HDRP decal projector in proportion to a requested size. Awake records the projector's
 * authored size and its ratio to m_originalSize. Resize multiplies a new size by that ratio and
 * applies it while keeping the authored depth. Subclasses change how the size is applied through
 * UpdateProjectorSize and the virtual OnEnable and Update hooks.
 */
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace Oblelin.Game.General
{
    public class DecalController : MonoBehaviour
    {
        [SerializeField]
        private DecalProjector m_projector;

        [SerializeField]
        private Vector2 m_originalSize = new Vector2(10, 10);

        private Vector3 m_originalDecalSize;
        private Vector2 m_scaleRatio;

        protected Vector2 m_currentDecalSize;

        private void Awake()
        {
            m_originalDecalSize = m_projector.size;
            // A projector authored at 5x5 with m_originalSize 10x10 gives a ratio of 0.5, so
            // Resize(4,6) sets the decal to 2x3.
            m_scaleRatio = new Vector2(m_originalDecalSize.x / m_originalSize.x, m_originalDecalSize.y / m_originalSize.y);
            m_currentDecalSize = new Vector2(m_originalDecalSize.x, m_originalDecalSize.y);
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void Update()
        {
            
        }

        public void Resize(Vector2 size)
        {
            m_currentDecalSize = new Vector2(m_scaleRatio.x * size.x, m_scaleRatio.y * size.y);
            UpdateProjectorSize();
        }

        protected virtual void UpdateProjectorSize()
        {
            SetProjectorSize(m_currentDecalSize);
        }

        protected void SetProjectorSize(Vector2 size)
        {
            // Only width and height change; z stays at the authored projection depth.
            m_projector.size = new Vector3(size.x, size.y, m_originalDecalSize.z);
        }
    }
}

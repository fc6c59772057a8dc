/*
 * Draws one aura arrow between two transforms. Setup stretches the line from `from` to `to`,
 * places the arrowhead at `to`, and tints the line through a per-renderer shader property.
 */
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class AuraArrowLogic : MonoBehaviour
    {
        [SerializeField]
        private LineLogic m_lineLogic = null;
        [SerializeField]
        private GameObject m_arrowObject = null;

        private MaterialPropertyBlock m_materialPropertyBlock = null;

        private static int PROPERTY_NAME = Shader.PropertyToID("_IsPositive");
        public void Setup(Transform from, Transform to, HighlightType highlightType)
        {
            m_lineLogic.Setup(from, to);
            // The arrowhead position is copied once here and is not updated by this class
            // afterwards.
            m_arrowObject.transform.position = to.position;

            m_materialPropertyBlock = new MaterialPropertyBlock();
            // Reading the existing block first keeps the renderer's other per-renderer overrides
            // when the block is written back.
            m_lineLogic.LineRenderer.GetPropertyBlock(m_materialPropertyBlock);
            // HighlightType.Positive writes 0; any other type writes 1.
            m_materialPropertyBlock.SetInt(PROPERTY_NAME, highlightType == HighlightType.Positive ? 0 : 1);
            m_lineLogic.LineRenderer.SetPropertyBlock(m_materialPropertyBlock);
        }
    }

}

/*
 * Sets the Canvas sorting order from the layer value configured for m_canvasLayer, and
 * SetSortOffset adds a per-call offset.
 */
using UnityEngine;
namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class UICanvasLayeringController : MonoBehaviour
    {
        [SerializeField]
        UILayerType m_canvasLayer;

        private Canvas m_canvas;

        public void SetSortOffset(int offset)
        {
            // For example, a layer value of 100 with offset 5 gives 105. This uses the canvas
            // cached in Awake.
            m_canvas.sortingOrder = UILayeringConfig.GetUILayerValue(m_canvasLayer) + offset;
        }

        private void OnCanvasLayerChanged()
        {
            // Looks the canvas up only when it is not cached yet.
            if(m_canvas == null)
            {
                m_canvas = GetComponent<Canvas>();
            }

            if(m_canvas != null)
            {
                m_canvas.sortingOrder = UILayeringConfig.GetUILayerValue(m_canvasLayer);
            }
        }

        private void Awake()
        {
            m_canvas = GetComponent<Canvas>();

            OnCanvasLayerChanged();
        }
    }
}

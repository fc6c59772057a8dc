// Stand-in for UnityEngine.UI.GraphicRaycaster: real hit test of the pointer against the rects of its canvas's raycast-target graphics.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private Canvas m_Canvas;

        private Canvas canvas => m_Canvas != null ? m_Canvas : (m_Canvas = GetComponent<Canvas>());

        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null))
                {
                    return null;
                }
                // A world-space canvas with no camera gives null in this stub; Unity's
                // GraphicRaycaster falls back to Camera.main there.
                return c.worldCamera;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null)
            {
                return;
            }
            Camera cam = eventCamera;
            Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic graphic = graphics[i];
                if (!graphic.raycastTarget || !graphic.IsActive() || graphic.rectTransform == null
                    || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, cam)
                    || !graphic.Raycast(eventData.position, cam))
                {
                    continue;
                }
                // Depth here is the graphic's index in GetComponentsInChildren order, read from
                // the end. Unity uses each graphic's render depth, sorts hits deepest first and
                // also fills distance and the sorting layer.
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    module = this,
                    depth = i,
                    sortingOrder = c.sortingOrder,
                    screenPosition = eventData.position
                });
            }
        }
    }
}

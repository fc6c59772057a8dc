using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine
{
    public static class ScrollRectExtensions
    {
        /// <summary>
        /// Snaps a child to the center of the viewport
        /// The scrollrect content must be a child of the viewport
        /// </summary>
        public static void SnapToChild(this ScrollRect scrollRect, RectTransform child)
        {
            // Forces layout first so local positions reflect the current frame.
            Canvas.ForceUpdateCanvases();
            Vector2 viewportLocalPosition = scrollRect.viewport.localPosition;
            Vector2 childLocalPosition = child.localPosition;
            Vector2 result = new Vector2(
                0 - (viewportLocalPosition.x + childLocalPosition.x),
                0 - (viewportLocalPosition.y + childLocalPosition.y)
            );

            scrollRect.content.anchoredPosition = result;
        }
    }
}

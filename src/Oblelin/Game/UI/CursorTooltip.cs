/*
 * Keeps a tooltip RectTransform beside the mouse cursor and places it again every LateUpdate. Each
 * placement reads the pointer position and the current cursor size from the CursorUI singleton.
 * GetPosition then picks a screen region, and the configured mode does one of three things. Auto
 * sets a corner anchor and the opposite pivot. Static offsets from a chosen point of the cursor
 * and keeps the existing pivot. Custom hands everything to a component that implements
 * ICursorTooltip. Auto and Static both go through ComputePosition, which shifts the target so the
 * whole rect stays on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;

namespace Oblelin.Game.UI
{
    public class CursorTooltip : MonoBehaviour
    {
        public enum Position
        {
            TopRight,
            TopLeft,
            BottomRight,
            BottomLeft
        }

        /// <summary>
        /// Hook for Custom mode; it receives the region, cursor size, pointer position and
        /// m_extraOffset, and does all of the positioning itself.
        /// </summary>
        public interface ICursorTooltip
        {
            void SetPosition(Position position, Vector2 cursorSize, Vector2 mousePosition, Vector2 offset);
        }

        enum Type
        {
            Auto,
            Static,
            Custom
        }

        [SerializeField] Type m_type;
        /// <summary>
        /// Read only in Static mode, where it selects which point of the cursor rect the tooltip is
        /// placed against.
        /// </summary>
        [SerializeField] UIUtility.UIOffsetType m_fixedTooltipOffset;
        [SerializeField] Vector2 m_extraOffset = Vector2.zero;
        /// <summary>
        /// Used only in Custom mode; if it doesn't implement ICursorTooltip, the tooltip isn't
        /// moved.
        /// </summary>
        [SerializeField] Component m_customBehaviour;

        RectTransform m_rectTransform;

        void Awake()
        {
            // Cached before the LateUpdate call below, which reads it in Auto and Static modes;
            // that call places the tooltip before its first frame is drawn.
            m_rectTransform = (RectTransform)transform;
            LateUpdate();
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        }

        void LateUpdate()
        {
            Vector2 mousePosition = InputManager.UI.Point.ReadValue<Vector2>();
            Vector2 cursorSize = MonoSingleton<CursorUI>.Instance.GetCurrentCursorSize();
            Position position = GetPosition(mousePosition);

            switch (m_type)
            {
                case Type.Auto:
                    AutoSetPosition(position, cursorSize, mousePosition);
                    break;

                case Type.Static:
                    SetStaticPosition(position, cursorSize, mousePosition);
                    break;

                case Type.Custom:
                    if (m_customBehaviour != null && m_customBehaviour is ICursorTooltip tooltip)
                        tooltip.SetPosition(position, cursorSize, mousePosition, m_extraOffset);
                    break;
            }
        }

        /// <summary>
        /// The offsets treat the pointer as the cursor image's top-left corner, so (cursorSize.x,
        /// -cursorSize.y) is its bottom-right corner. In the BottomRight case with a 32x32 cursor,
        /// the tooltip's top-left pivot goes to mouse + (32, -32) + m_extraOffset, so the tooltip
        /// extends right and down from the cursor.
        /// </summary>
        private void AutoSetPosition(Position position, Vector2 cursorSize, Vector2 mousePosition)
        {
            UIUtility.UIOffsetType anchor = UIUtility.UIOffsetType.Center;
            UIUtility.UIOffsetType pivot = UIUtility.UIOffsetType.Center;
            Vector2 cursorOffset = Vector2.zero;

            switch (position)
            {
                case Position.BottomRight:
                    anchor = UIUtility.UIOffsetType.BottomRight;
                    pivot = UIUtility.UIOffsetType.TopLeft;
                    cursorOffset = new Vector2(cursorSize.x, -cursorSize.y);
                    break;

                case Position.TopRight:
                    anchor = UIUtility.UIOffsetType.TopRight;
                    pivot = UIUtility.UIOffsetType.BottomLeft;
                    cursorOffset = new Vector2(cursorSize.x, 0);
                    break;

                case Position.TopLeft:
                    anchor = UIUtility.UIOffsetType.TopLeft;
                    pivot = UIUtility.UIOffsetType.BottomRight;
                    cursorOffset = new Vector2(0, 0);
                    break;

                case Position.BottomLeft:
                    anchor = UIUtility.UIOffsetType.BottomLeft;
                    pivot = UIUtility.UIOffsetType.TopRight;
                    cursorOffset = new Vector2(0, -cursorSize.y);
                    break;
            }

            UIUtility.SetAnchor(m_rectTransform, anchor);
            // The pivot must be set before ComputePosition reads m_rectTransform.pivot below.
            UIUtility.SetPivot(m_rectTransform, pivot);
            Vector2 target = ComputePosition(mousePosition + cursorOffset + m_extraOffset, m_rectTransform.pivot);
            UIUtility.SetUIElementPosition(m_rectTransform, target);
        }

        /// <summary>
        /// Leaves the anchor and pivot as they are and only moves the target to a point on the
        /// cursor rect; for example, Center with a 32x32 cursor adds (16, -16). Values without a
        /// case, such as TopLeft, keep a zero offset, which is the pointer itself.
        /// </summary>
        private void SetStaticPosition(Position position, Vector2 cursorSize, Vector2 mousePosition)
        {
            Vector2 cursorOffset = Vector2.zero;

            switch (m_fixedTooltipOffset)
            {
                case UIUtility.UIOffsetType.Center:
                    cursorOffset = new Vector2(cursorSize.x * 0.5f, -cursorSize.y * 0.5f);
                    break;
                case UIUtility.UIOffsetType.Top:
                    cursorOffset = new Vector2(cursorSize.x * 0.5f, 0);
                    break;
                case UIUtility.UIOffsetType.Bottom:
                    cursorOffset = new Vector2(cursorSize.x * 0.5f, -cursorSize.y);
                    break;
                case UIUtility.UIOffsetType.Left:
                    cursorOffset = new Vector2(0, -cursorSize.y * 0.5f);
                    break;
                case UIUtility.UIOffsetType.Right:
                    cursorOffset = new Vector2(cursorSize.x, -cursorSize.y * 0.5f);
                    break;
                case UIUtility.UIOffsetType.TopRight:
                    cursorOffset = new Vector2(cursorSize.x, 0);
                    break;
                case UIUtility.UIOffsetType.BottomLeft:
                    cursorOffset = new Vector2(0, -cursorSize.y);
                    break;
                case UIUtility.UIOffsetType.BottomRight:
                    cursorOffset = new Vector2(cursorSize.x, -cursorSize.y);
                    break;
            }

            Vector2 target = ComputePosition(mousePosition + cursorOffset + m_extraOffset, m_rectTransform.pivot);
            UIUtility.SetUIElementPosition(m_rectTransform, target);
        }

        /// <summary>
        /// Splits the screen into thirds. In the right third, y above two thirds of the height
        /// gives BottomLeft and anything else gives TopLeft. Elsewhere, y below one third gives
        /// TopRight and anything else gives BottomRight. At 1920x1080, a pointer at (1500, 900)
        /// gives BottomLeft and one at (100, 200) gives TopRight.
        /// </summary>
        Position GetPosition(Vector2 mousePosition)
        {
            bool topHalf = mousePosition.y < Screen.height / 3f;
            bool rightSide = mousePosition.x > Screen.width * (2f / 3);
            bool bottomHalf = mousePosition.y > Screen.height * (2f / 3);

            if (rightSide)
            {
                if (bottomHalf)
                    return Position.BottomLeft;
                else
                    return Position.TopLeft;
            }
            else if (topHalf)
                return Position.TopRight;
            else
                return Position.BottomRight;
        }

        /// <summary>
        /// Converts the rect size to screen pixels. On each axis it then pulls the point back by
        /// any overflow past the far edge, point + (1 - pivot) * size, and forward by any overflow
        /// below zero, point - pivot * size. With width 1920, size.x 300, pivot.x 0 and x 1800, the
        /// overflow is 180, so x becomes 1620. The low-edge check runs second, so it wins when the
        /// rect is larger than the screen.
        /// </summary>
        Vector2 ComputePosition(Vector2 screenPosition, Vector2 pivot)
        {
            Vector2 sizeDelta = UIUtility.CanvasToScreenSize(m_rectTransform.rect.size);
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);

            screenPosition.x -= Mathf.Max(screenPosition.x + (1f - pivot.x) * sizeDelta.x - screenSize.x, 0);
            screenPosition.x -= Mathf.Min(screenPosition.x - (pivot.x) * sizeDelta.x, 0);
            screenPosition.y -= Mathf.Max(screenPosition.y + (1f - pivot.y) * sizeDelta.y - screenSize.y, 0);
            screenPosition.y -= Mathf.Min(screenPosition.y - (pivot.y) * sizeDelta.y, 0);

            return screenPosition;
        }
    }
}

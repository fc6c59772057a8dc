/*
 * Slides a mask in one of four directions according to a float value, moving the masked content by
 * the same amount in the opposite direction. The travel distance is the mask's width or height,
 * captured in OnEnable, so later size changes apply only after re-enabling. Every update sets
 * positions from the stored original positions rather than the current ones, so each value maps to
 * one fixed position. For example, with a width of 200 and a value of 0.25 moving left to right,
 * the mask moves +50 on x and the content -50.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class UIMaskLinearMover : FloatBehaviour
    {
        enum MoveType { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [SerializeField] private RectTransform m_mask;
        /// <summary>
        /// Starting anchored position of the mask; each update offsets from this value instead of
        /// accumulating.
        /// </summary>
        [SerializeField] private Vector2 m_originalMaskPos;
        [SerializeField] private RectTransform m_maskedContent;
        [SerializeField] private Vector2 m_originalMaskedContentPos;
        [SerializeField] private MoveType m_moveDirection;

        float m_totalMoveDistance;

        private void OnEnable()
        {
            Rect maskRect = m_mask.rect;
            float totalMoveDistance;
            // Horizontal directions use the mask width and vertical directions use its height.
            switch (m_moveDirection)
            {
                case MoveType.RightToLeft:
                    totalMoveDistance = maskRect.width;
                    break;
                case MoveType.TopToBottom:
                    totalMoveDistance = maskRect.height;
                    break;
                case MoveType.BottomToTop:
                    totalMoveDistance = maskRect.height;
                    break;
                case MoveType.LeftToRight:
                default:
                    totalMoveDistance = maskRect.width;
                    break;
            }

            m_totalMoveDistance = totalMoveDistance;
        }

        protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            // A value of 0 keeps the original positions, 1 moves by the full mask size, and values
            // outside 0 to 1 move further in proportion.
            float moveAmount = m_totalMoveDistance * value;
            switch (m_moveDirection)
            {
                case MoveType.LeftToRight:
                    m_mask.anchoredPosition = new Vector2(m_originalMaskPos.x + moveAmount, m_originalMaskPos.y);
                    m_maskedContent.anchoredPosition = new Vector2(m_originalMaskedContentPos.x - moveAmount, m_originalMaskedContentPos.y);
                    break;
                case MoveType.RightToLeft:
                    m_mask.anchoredPosition = new Vector2(m_originalMaskPos.x - moveAmount, m_originalMaskPos.y);
                    m_maskedContent.anchoredPosition = new Vector2(m_originalMaskedContentPos.x + moveAmount, m_originalMaskedContentPos.y);
                    break;
                case MoveType.TopToBottom:
                    m_mask.anchoredPosition = new Vector2(m_originalMaskPos.x, m_originalMaskPos.y - moveAmount);
                    m_maskedContent.anchoredPosition = new Vector2(m_originalMaskedContentPos.x, m_originalMaskedContentPos.y + moveAmount);
                    break;
                case MoveType.BottomToTop:
                    m_mask.anchoredPosition = new Vector2(m_originalMaskPos.x, m_originalMaskPos.y + moveAmount);
                    m_maskedContent.anchoredPosition = new Vector2(m_originalMaskedContentPos.x, m_originalMaskedContentPos.y - moveAmount);
                    break;
            }
        }
    }
}

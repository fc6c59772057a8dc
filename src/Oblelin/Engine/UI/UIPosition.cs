/*
 * Keeps a RectTransform placed on screen against one of three anchors: a fixed world point, a
 * moving Transform plus an offset, or another UI element. Each Setup overload records the anchor
 * mode and its data, then runs LateUpdate at once so the element moves in the same frame; after
 * that, LateUpdate re-places it every frame. The static helpers reuse a UIPosition already on the
 * GameObject or add one, so repeated calls switch the anchor instead of stacking components.
 */
using UnityEngine;
using Oblelin.Engine.UI;

namespace Oblelin.Engine.UI
{

    /// <summary>
    /// With an execution order of 1001, this LateUpdate runs after scripts with a lower order have
    /// moved their objects in the same frame.
    /// </summary>
    [DefaultExecutionOrder(1001)]
    public class UIPosition : MonoBehaviour
    {
        private enum AnchorType
        {
            World,
            UI,
            Transform
        }

        /// <summary>
        /// Until a Setup call this keeps its default value, World, and m_worldPosition stays zero,
        /// so the element follows the screen point of the world origin.
        /// </summary>
        private AnchorType m_anchorType;
        private Vector3 m_worldPosition;
        private Transform m_tranformTarget;
        private Vector3 m_transformOffset;
        private RectTransform m_uiTarget;
        private UIUtility.PositionSettings m_uiPosition;

        public void Setup(Vector3 worldPosition)
        {
            m_anchorType = AnchorType.World;
            m_worldPosition = worldPosition;
            LateUpdate();
        }

        public void Setup(Transform transform, Vector3 offset)
        {
            m_anchorType = AnchorType.Transform;
            m_tranformTarget = transform;
            m_transformOffset = offset;
            LateUpdate();
        }

        public void Setup(RectTransform uiTarget, UIUtility.PositionSettings position)
        {
            m_anchorType = AnchorType.UI;
            m_uiTarget = uiTarget;
            m_uiPosition = position;
            LateUpdate();
        }

        private void LateUpdate()
        {
            var camera = Camera.main;
            // This early return applies to every mode, so nothing moves while no camera is tagged
            // as main; a missing or destroyed Transform target also skips placement.
            if (camera == null || (m_anchorType == AnchorType.Transform && m_tranformTarget == null)) return;

            switch (m_anchorType)
            {
                case AnchorType.UI:
                    // The cast throws if this GameObject has no RectTransform.
                    UIUtility.SetUIElementPosition((RectTransform)transform, m_uiTarget, m_uiPosition);
                    break;
                case AnchorType.World:
                    UIUtility.SetUIElementPosition((RectTransform)transform, camera.WorldToScreenPoint(m_worldPosition));
                    break;
                case AnchorType.Transform:
                    UIUtility.SetUIElementPositionByWorldObject((RectTransform)transform, m_tranformTarget.position + m_transformOffset);
                    break;
            }
        }

        public static void SetWorld(GameObject gameObject, Vector3 worldPosition)
        {
            (gameObject.GetComponent<UIPosition>() != null ? gameObject.GetComponent<UIPosition>() : gameObject.AddComponent<UIPosition>()).Setup(worldPosition);
        }

        public static void SetWorld(GameObject gameObject, Transform target, Vector3 offset)
        {
            (gameObject.GetComponent<UIPosition>() != null ? gameObject.GetComponent<UIPosition>() : gameObject.AddComponent<UIPosition>()).Setup(target, offset);
        }

        public static void SetUIAnchor(GameObject gameObject, RectTransform uiTarget, UIUtility.PositionSettings position)
        {
            (gameObject.GetComponent<UIPosition>() != null ? gameObject.GetComponent<UIPosition>() : gameObject.AddComponent<UIPosition>()).Setup(uiTarget, position);
        }
    }
}

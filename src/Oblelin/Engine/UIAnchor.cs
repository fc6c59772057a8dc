/*
 * Keeps a UI RectTransform positioned over a world Transform plus an offset, and can also copy the
 * target's rotation. It updates in whichever of Update, LateUpdate or FixedUpdate is selected. On
 * each move, the visible part is shown only when Visible is set and the target is active in the
 * hierarchy. The static WorldToScreenPoint helper does not use the component's state. It converts
 * a world point to a canvas point and rejects points that are off screen or behind the camera.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Engine
{
    public class UIAnchor : MonoBehaviour
    {
        [SerializeField] private Transform m_target;
        [SerializeField] private RectTransform m_followRectTransform;
        [SerializeField] private Vector3 m_offset;

        /// <summary>
        /// If both are assigned, the GameObject is used and the CanvasGroup is never touched.
        /// </summary>
        [Header("only assign one of these")]
        [SerializeField] private GameObject m_visiblePart;
        [SerializeField] private CanvasGroup m_visiblePartCanvasGroup;

        [SerializeField] private UpdateType m_updateType = UpdateType.LateUpdate;

        [SerializeField] private bool m_visible;
        [SerializeField] private bool m_applyRotation;

        public Transform Target
        {
            get => m_target;
            set => m_target = value;
        }

        public Vector3 Offset
        {
            get => m_offset;
            set => m_offset = value;
        }

        public bool Visible
        {
            get => m_visible;
            set => m_visible = value;
        }

        protected GameObject VisiblePart => m_visiblePart;

        protected CanvasGroup VisiblePartCanvasGroup => m_visiblePartCanvasGroup;

        /// <summary>
        /// Only stores the values; position and visibility change on the next selected update call.
        /// </summary>
        public void Setup(Transform target, Vector3 offset, bool applyRotation, UpdateType updateType)
        {
            m_target = target;
            m_offset = offset;
            m_applyRotation = applyRotation;
            m_updateType = updateType;
        }

        public static bool WorldToScreenPoint(Vector3 worldPoint, Camera worldCamera, Canvas canvas, Camera uiCamera, out Vector3 point)
        {
            point = Vector3.zero;

            // A point behind the camera can still project inside the screen rectangle, so a
            // direction test follows the bounds check. For example, a camera at the origin facing
            // +z and a point at (0,0,-5) give a dot product of -1, so the point is rejected. The
            // bounds are inclusive, so a point exactly on an edge passes.
            Vector2 screenPoint = worldCamera.WorldToScreenPoint(worldPoint);
            if (screenPoint.x < 0 || screenPoint.x > Screen.width || screenPoint.y < 0 || screenPoint.y > Screen.height)
            {
                // outiside of screen.
                return false;
            }

            // Is in front?
            if (Vector3.Dot((worldPoint - worldCamera.transform.position).normalized, worldCamera.transform.forward) < 0)
            {
                // behind.
                return false;
            }

            // Maps the screen point onto the canvas plane as seen from uiCamera; the return value
            // reports whether that mapping succeeded.
            return RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, screenPoint, uiCamera, out point);
        }

        /// <summary>
        /// Places the element once without touching visibility or rotation; Target must be set
        /// before calling.
        /// </summary>
        public void InitPosition()
        {
            Vector3 worldPoint = Target.position + m_offset;
            UIUtility.SetUIElementPositionByWorldObject(m_followRectTransform, worldPoint);
        }

        private void MoveGameObject()
        {
            SetPartVisible(m_visible && Target.gameObject.activeInHierarchy);
            Vector3 worldPoint = Target.position + m_offset;
            UIUtility.SetUIElementPositionByWorldObject(m_followRectTransform, worldPoint);
            if (m_applyRotation)
            {
                m_followRectTransform.rotation = Target.rotation;
            }
        }

        private void SetPartVisible(bool visiable)
        {
            if (m_visiblePart != null)
            {
                m_visiblePart.SetActive(visiable);
            }
            else if (m_visiblePartCanvasGroup != null)
            {
                m_visiblePartCanvasGroup.alpha = visiable ? 1 : 0;
            }
        }

        /// <summary>
        /// Each loop method returns early unless it is the selected loop and a target exists, so
        /// only the selected one moves the element.
        /// </summary>
        private void Update()
        {
            if (m_updateType != UpdateType.Update || Target == null)
            {
                return;
            }
            MoveGameObject();
        }

        private void LateUpdate()
        {
            if (m_updateType != UpdateType.LateUpdate || Target == null)
            {
                return;
            }
            MoveGameObject();
        }

        private void FixedUpdate()
        {
            if (m_updateType != UpdateType.FixedUpdate || Target == null)
            {
                return;
            }
            MoveGameObject();
        }

        private void Awake()
        {
            // Falls back to this object's own RectTransform when none was assigned in the
            // inspector.
            if (m_followRectTransform == null)
            {
                m_followRectTransform = GetComponent<RectTransform>();
            }
        }
    }
}

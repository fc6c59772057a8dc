// Stand-in for UnityEngine.UI.Graphic: a UI element's colour, material and raycast target, kept as set; nothing is drawn here.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected static Texture2D s_WhiteTexture;

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = new Color { r = 1f, g = 1f, b = 1f, a = 1f };

        [SerializeField]
        private bool m_RaycastTarget = true;

        private RectTransform m_RectTransform;
        private UnityAction m_OnDirtyVertsCallback;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color.r == value.r && m_Color.g == value.g && m_Color.b == value.b && m_Color.a == value.a)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public RectTransform rectTransform => m_RectTransform ??= GetComponent<RectTransform>();

        public Canvas canvas => GetComponentInParent<Canvas>();

        /// <summary>
        /// Null here; Unity returns the default canvas material.
        /// </summary>
        public virtual Material defaultMaterial => null;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering => material;

        /// <summary>
        /// This stub never assigns s_WhiteTexture, so this stays null unless a subclass sets it;
        /// Unity fills it with Texture2D.whiteTexture when a Graphic is enabled.
        /// </summary>
        public virtual Texture mainTexture => s_WhiteTexture;

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
            m_OnDirtyVertsCallback?.Invoke();
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        protected virtual void UpdateMaterial()
        {
        }

        protected virtual void UpdateGeometry()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// Only enabled CanvasGroups and their blocksRaycasts flag are checked; Unity asks every
        /// ICanvasRaycastFilter up the hierarchy and stops the walk at an override-sorting Canvas.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        public void RegisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback += action;
        }

        public void UnregisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback -= action;
        }
    }
}

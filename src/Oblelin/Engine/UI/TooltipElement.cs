using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Shows an instance of its tooltip prefab while the pointer is over this element, under the
    /// root canvas (under this element without a UI manager). The binder fills the shown tooltip;
    /// without a binder or a prefab nothing shows.
    /// </summary>
    public class TooltipElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private UIWidget m_prefab;

        private Action<GameObject> m_binder;
        private UIWidget m_tooltip;

        /// <summary>
        /// A different prefab closes the tooltip shown from the previous one.
        /// </summary>
        public void SetPrefab(UIWidget prefab)
        {
            if (m_prefab != prefab)
            {
                Close();
                m_prefab = prefab;
            }
        }

        /// <summary>
        /// The new binder fills the next tooltip shown, or the current one on OnDataSourceRefresh;
        /// a null binder closes the tooltip.
        /// </summary>
        public void SetBinder(Action<GameObject> binder)
        {
            m_binder = binder;
            if (m_binder == null)
            {
                Close();
            }
        }

        /// <summary>
        /// Binds the shown tooltip again after the data behind it changed.
        /// </summary>
        public void OnDataSourceRefresh(bool instant, IAnimationProcess process)
        {
            if (m_tooltip != null)
            {
                m_binder?.Invoke(m_tooltip.gameObject);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_tooltip != null || m_prefab == null || m_binder == null)
            {
                return;
            }

            Transform parent = UIManager.Instance != null ? UIManager.Instance.RootCanvas.transform : transform;
            m_tooltip = Instantiate(m_prefab, parent);
            m_binder(m_tooltip.gameObject);
            m_tooltip.Show();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Close();
        }

        private void OnDisable()
        {
            Close();
        }

        private void Close()
        {
            if (m_tooltip != null)
            {
                Destroy(m_tooltip.gameObject);
                m_tooltip = null;
            }
        }
    }
}

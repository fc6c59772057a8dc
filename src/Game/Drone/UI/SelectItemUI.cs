/*
 * Generic clickable slot that holds one item, shows the sprite the subclass picks for it (or a
 * fallback sprite), and raises OnSelect with the held item when clicked. The click listener exists
 * only while the slot is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Drone.UI
{
    public abstract class SelectItemUI<TItem> : MonoBehaviour
    {
        [SerializeField] private Button m_button;
        [SerializeField] private Image m_image;
        [SerializeField] private Sprite m_nullImage;

        /// <summary>
        /// A public field, so owners attach handlers with += and must detach them the same way.
        /// </summary>
        public Action<TItem> OnSelect;

        private TItem m_selectedItem;

        protected abstract Sprite GetImage(TItem item);

        private void OnEnable()
        {
            m_button.onClick.AddListener(OnSelectSelf);
        }

        private void OnDisable()
        {
            // RemoveAllListeners drops every listener on this button, including any added from
            // elsewhere.
            m_button.onClick.RemoveAllListeners();
        }

        public void Setup(TItem item)
        {
            m_selectedItem = item;
            // A null from GetImage, for example for a null item, selects m_nullImage.
            m_image.sprite = GetImage(item) ?? m_nullImage;
        }

        private void OnSelectSelf()
        {
            OnSelect?.Invoke(m_selectedItem);
        }
    }
}

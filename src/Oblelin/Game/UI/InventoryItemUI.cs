/*
 * Displays one item stack in an inventory list and reports clicks on it. Refresh hands the bound
 * stack to a stack view and a lock view. Two buttons, one for left clicks and one for right
 * clicks, are wired while the component is enabled, and both feed the single OnItemUIMouseClicked
 * event tagged with the matching mouse button.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI
{
    public class InventoryItemUI : ViewUI<ItemStackInstance>
    {
        [SerializeField]
        private ItemStackInstanceViewUI m_view;

        [SerializeField]
        private InventoryItemLockViewUI m_lockView;

        [SerializeField, Header("ui logic")]
        private OblelinButton m_oblelinButton;

        [SerializeField]
        private OblelinRightClickButton m_tempRightClickButton;

        /// <summary>
        /// Raised with this element and Left or Right; listeners read the clicked stack from its
        /// Data.
        /// </summary>
        public event Action<InventoryItemUI, PointerEventData.InputButton> OnItemUIMouseClicked;


        /// <summary>
        /// Turns both buttons on or off together, so left and right clicks are gated the same way.
        /// </summary>
        public void SetInteractable(bool enabled)
        {
            m_oblelinButton.Interactable = enabled;
            m_tempRightClickButton.Interactable = enabled;
        }
        protected override void Refresh(IAnimationProcess process, bool instant,
                                        CancellationToken cancellationToken)
        {
            m_view.Setup(Data, process, instant, cancellationToken);
            m_lockView.Setup(Data, process, instant, cancellationToken);
        }

        private void NotifyUIItemClicked()
        {
            OnItemUIMouseClicked?.Invoke(this, PointerEventData.InputButton.Left);
        }

        private void NotifyUIItemRightClicked()
        {
            OnItemUIMouseClicked?.Invoke(this, PointerEventData.InputButton.Right);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Listeners are added here and removed in OnDisable, so a disabled element sends no
            // clicks and repeated enable cycles do not stack duplicate handlers.
            m_oblelinButton.OnClick.AddListener(NotifyUIItemClicked);
            m_tempRightClickButton.OnClick.AddListener(NotifyUIItemRightClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_oblelinButton.OnClick.RemoveListener(NotifyUIItemClicked);
            m_tempRightClickButton.OnClick.RemoveListener(NotifyUIItemRightClicked);
        }
    }
}

/*
 * Turns a button into a toggle for a group of selectable items and shows the selected item on the
 * button itself. Each press flips the On state and shows or hides the item group. Choosing an item
 * closes the group and has the bound selection list set up this button with the selected element.
 * The group gets its own sorting canvas so it draws above the rest of the UI.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(NavigationTarget))]
    public class OblelinDropdown : OblelinButton, ISetupable<ISelectionList>
    {
        /// <summary>
        /// Sorting order given to the item group's canvas; 1300 by default.
        /// </summary>
        [SerializeField]
        private int m_canvasOrder = 1300;

        [SerializeField]
        private OblelinSelectionGroup m_dropdownItems;
        private Canvas m_dropdownCanvas;
        private ISelectionList m_boundList;

        public override UIEvent BuiltInEvents
        {
            get
            {
                return base.BuiltInEvents | UIEvent.On;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The item group starts hidden on every enable, and the canvas is created only on the
            // first enable.
            m_dropdownItems.HideInstant();
            if (m_dropdownCanvas == null)
            {
                m_dropdownCanvas = m_dropdownItems.gameObject.AddComponent<Canvas>();
                m_dropdownCanvas.overrideSorting = true;
                m_dropdownCanvas.sortingOrder = m_canvasOrder;
                // The raycaster lets items under the new canvas receive pointer input.
                m_dropdownCanvas.gameObject.AddComponent<UICameraGraphicRaycaster>();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_dispatcher.Dispatch(UIEvent.On, false, true);
        }

        protected override void OnPressed()
        {
            // Click listeners run before the toggle, and the current On state decides whether this
            // press opens or closes the group.
            base.OnPressed();
            if (m_dispatcher.State.IsActive(UIEvent.On))
            {
                m_dropdownItems.Hide();
                m_dispatcher.Dispatch(UIEvent.On, false);
            }
            else
            {
                m_dropdownItems.Show();
                m_dispatcher.Dispatch(UIEvent.On, true);
                m_dropdownCanvas.overrideSorting = true;
            }
        }

        public void Setup(ISelectionList data)
        {
            BindList(data);
        }

        private void BindList(ISelectionList list)
        {
            // The previous list is unsubscribed first, so only the newest bound list drives this
            // dropdown.
            ReleaseList();
            m_boundList = list;
            m_boundList.OnSelect += OnElementSelect;
            m_dropdownItems.Setup(list);
            UpdateSelf();
        }

        private void ReleaseList()
        {
            if (m_boundList != null)
            {
                m_boundList.OnSelect -= OnElementSelect;
                m_boundList = null;
                m_dropdownItems.Setup(null);
            }
        }

        /// <summary>
        /// Selecting an item, instantly or animated, closes the group the same way and then shows
        /// the new choice on the button.
        /// </summary>
        private void OnElementSelect(int index, bool instant)
        {
            m_dropdownItems.SetVisibility(false, instant);
            m_dispatcher.Dispatch(UIEvent.On, false);
            UpdateSelf();
        }

        private void UpdateSelf()
        {
            if (m_boundList != null && m_boundList.HasSelected)
            {
                m_boundList.ISetup(this, m_boundList.SelectedIndex);
            }
        }
    }
}

/*
 * Sub-menus shown inside a modal window. A UIWindowSubMenuContainer registers itself in a static
 * map under its parent window when shown, and removes itself when hidden. Static OpenSubMenu finds
 * the container for a window, or for the focused window of the current ModalWindowContainer. It
 * closes the current sub-menu, takes a new one from UIPool, shows it, then runs the setup
 * callback. Closing cancels the sub-menu, hides it, stores it back in the pool and hides the close
 * button.
 */
using Oblelin.Engine;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Confirm and Cancel each run the subclass hook, then the event, then start Hide without
    /// awaiting it.
    /// </summary>
    public abstract class UIWindowSubMenu : UIWidget
    {
        public event Action OnCanceled;
        public event Action OnConfirmed;

        public RectTransform MenuRectTransfrom { get; private set; }

        public void Confirm()
        {
            OnConfirm();
            OnConfirmed?.Invoke();
            Hide();
        }

        public void Cancel()
        {
            OnCancel();
            OnCanceled?.Invoke();
            Hide();
        }

        protected virtual void OnConfirm() { }
        protected virtual void OnCancel() { }

        protected abstract void Clear();

        /// <summary>
        /// Sealed, so subclasses of the sub-menu cannot replace this step that caches the
        /// RectTransform.
        /// </summary>
        protected sealed override void OnMonoAwake()
        {
            MenuRectTransfrom = GetComponent<RectTransform>();
        }
    }

    public class UIWindowSubMenuContainer : UIWidget
    {
        /// <summary>
        /// One container per window; Dictionary.Add in OnShowBegin throws if the window already has
        /// a registered container.
        /// </summary>
        private static Dictionary<UIModalWindow, UIWindowSubMenuContainer> _runningContainer = new Dictionary<UIModalWindow, UIWindowSubMenuContainer>();

        public static Task OpenSubMenu<T>(T subMenuPrefab, Action<T> setupCallback = null) where T : UIWindowSubMenu
        {
            var manager = ModalWindowContainer.CurrentContainer;
            // With no current ModalWindowContainer, nothing opens and a completed task is
            // returned.
            if (manager == null) return Task.CompletedTask;
            return OpenSubMenu(manager.FocusedWindow, subMenuPrefab, setupCallback);
        }

        public static Task OpenSubMenu<T>(UIModalWindow window, T subMenuPrefab, Action<T> setupCallback = null) where T : UIWindowSubMenu
        {
            // A window without a shown container is ignored and a completed task is returned.
            if (!_runningContainer.ContainsKey(window))
                return Task.CompletedTask;

            var container = _runningContainer[window];
            try
            {
                return InternalOpen(container, subMenuPrefab, setupCallback);
            }
            catch (Exception e)
            {
                Debug.LogException(e, container.gameObject);
            }

            return Task.CompletedTask;
        }

        public static Task CloseCurrentSubMenu(UIModalWindow window)
        {
            if (!_runningContainer.ContainsKey(window))
                return Task.CompletedTask;

            var container = _runningContainer[window];
            try
            {
                return container.CloseSubmenuTask();
            }
            catch (Exception e)
            {
                Debug.LogException(e, window.gameObject);
            }

            return Task.CompletedTask;
        }

        private static async Task InternalClose(UIWindowSubMenuContainer container)
        {
            await container.CloseSubmenuTask();
        }

        private static async Task InternalOpen<T>(UIWindowSubMenuContainer container, T subMenuPrefab, Action<T> setupCallback = null)
            where T : UIWindowSubMenu
        {
            // The previous sub-menu is fully closed before the new one opens, so the two are never
            // shown together.
            await container.CloseSubmenuTask();
            await container.OpenSubmenu(subMenuPrefab, setupCallback);
        }

        [SerializeField]
        private UIModalWindow m_parentWindow = null;
        [SerializeField]
        private OblelinButton m_closeButton = null;
        [SerializeField]
        private RectTransform m_container = null;

        private UIWindowSubMenu m_currentSubMenu = null;

        private async Task<T> OpenSubmenu<T>(UIWindowSubMenu subMenuPrefab, Action<T> setupCallback = null)
            where T : UIWindowSubMenu
        {
            // The as-cast yields null when the pooled object is not a T; then an error is logged
            // and nothing is shown.
            T subMenu = UIPool.Instance.Get(subMenuPrefab, m_container) as T;
            if (subMenu == null)
            {
                Debug.LogError("cant get sub menu of type " + typeof(T).Name);
                return null;
            }

            // Recorded as current before Show is awaited, so a close requested during the show
            // animation finds it.
            m_currentSubMenu = subMenu;
            await subMenu.Show();
            // The callback runs only after the show animation has finished.
            setupCallback?.Invoke(subMenu);
            m_closeButton.gameObject.SetActive(true);
            return subMenu;
        }

        private Task CloseSubmenu()
            => CloseSubmenuTask();

        private async Task CloseSubmenuTask()
        {
            // The local keeps the sub-menu while awaiting, because m_currentSubMenu is cleared
            // before it is stored back in the pool.
            var current = m_currentSubMenu;
            if (current != null)
            {
                m_currentSubMenu.Cancel();
                await current.Hide();
                m_currentSubMenu = null;
                UIPool.Instance.Store(current, true);
                m_closeButton.gameObject.SetActive(false);
            }
        }

        private void OnCloseButtonClicked()
        {
            // The returned task is discarded, so the close runs unawaited.
            CloseSubmenu();
        }

        private void OnScreenWindowFocused(UIModalWindow nextWindow)
        {
            // Another window gained focus: the sub-menu is cancelled and forgotten, and the parent
            // window reference is cleared.
            if (m_currentSubMenu != null && m_parentWindow != nextWindow)
            {
                m_currentSubMenu.Cancel();
                m_currentSubMenu = null;
                m_parentWindow = null;
            }
        }

        private void OnScreenWindowClosed()
        {
            CloseSubmenu();
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // A container without a parent window hides itself at once and never registers.
            if (m_parentWindow == null)
            {
                HideInstant();
                return;
            }

            _runningContainer.Add(m_parentWindow, this);
            m_closeButton.gameObject.SetActive(false);
            m_closeButton.OnClick.AddListener(OnCloseButtonClicked);
            // Hiding the parent window also closes the sub-menu.
            m_parentWindow.HideBegin += OnScreenWindowClosed;
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            if (m_currentSubMenu != null)
            {
                CloseSubmenu();
            }

            m_parentWindow.HideBegin -= OnScreenWindowClosed;
            _runningContainer.Remove(m_parentWindow);
            m_closeButton.gameObject.SetActive(false);
            m_closeButton.OnClick.RemoveListener(OnCloseButtonClicked);
        }
    }
}

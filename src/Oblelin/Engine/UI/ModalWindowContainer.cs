/*
 * Keeps a stack of modal windows for one owner screen and lets game code open and close windows by
 * type through the container that belongs to the UIManager's current screen. Each enabled
 * container adds itself to a shared static list, and the static helpers find the current container
 * there and forward to its instance methods. Opening takes one pooled instance per window type,
 * records a close callback, shows the window and then focuses it. Closing hides the window, stores
 * it unless it was reopened meanwhile, runs the recorded callbacks and refocuses the head of the
 * list. The active list also holds focus order, and three static events report focus, add and
 * remove for every container.
 */
using Oblelin.Engine.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class ModalWindowContainer : UIWidget
    {
        /// <summary>
        /// Enabled containers in the order their OnEnable ran; CurrentContainer scans it, so if two
        /// containers share one screen the one registered first wins.
        /// </summary>
        static private List<ModalWindowContainer> _windowContainers = new();

        [SerializeField]
        private UIScreen m_screen;
        private RectTransform m_rectTransform;
        /// <summary>
        /// Open windows in focus order, head first; a window is listed at most once because adding
        /// checks Contains.
        /// </summary>
        private List<UIModalWindow> m_activatedWindowList = new();

        [SerializeField]
        private Dictionary<Type, UIModalWindow> m_pool = new();
        /// <summary>
        /// Close callbacks per window. Each add request appends its onClose, null included, and the
        /// whole list runs and is dropped when the window closes.
        /// </summary>
        private Dictionary<UIModalWindow, List<Action>> m_closeCallbacks = new();
        [Header("temp")]
        [SerializeField]
        private bool m_removeAllWindowWhenScreenHide;
        [SerializeField]
        private AK.Wwise.Event m_windowShowSfx;
        [SerializeField]
        private AK.Wwise.Event m_windowHideSfx;

        /// <summary>
        /// Returns null when no enabled container is owned by the current screen, and every static
        /// helper treats that as having no container.
        /// </summary>
        public static ModalWindowContainer CurrentContainer
        {
            get
            {
                var current = UIManager.Instance.CurrentScreen;
                for (int i = 0; i < _windowContainers.Count; i++)
                {
                    if (_windowContainers[i].OwnerScreen == current)
                    {
                        return _windowContainers[i];
                    }
                }
                return null;
            }
        }

        public static UIModalWindow CurrentFocusWindow
        {
            get
            {
                var c = CurrentContainer;
                if (c != null)
                {
                    return c.FocusedWindow;
                }
                return null;
            }
        }

        public UIScreen OwnerScreen
        {
            get
            {
                return m_screen;
            }
        }

        public IReadOnlyList<UIModalWindow> ActivatedWindows
        {
            get
            {
                return m_activatedWindowList;
            }
        }

        /// <summary>
        /// Focus is by position: FocusWindow moves the focused window into slot 0, ahead of the
        /// others in the order they were focused.
        /// </summary>
        public UIModalWindow FocusedWindow
        {
            get
            {
                if (m_activatedWindowList.Count <= 0)
                {
                    return null;
                }
                return m_activatedWindowList[0];
            }
        }

        /// <summary>
        /// These are static, so one subscriber hears every container; the first argument tells
        /// which container raised the event. Focus is reported as null when the last window closes.
        /// </summary>
        public static event Action<ModalWindowContainer, UIModalWindow> OnFocusedWindowChanged;
        public static event Action<ModalWindowContainer, UIModalWindow> OnWindowAdded;
        public static event Action<ModalWindowContainer, UIModalWindow> OnWindowRemoved;

        #region static
        /// <summary>
        /// With no container the request still completes: onClose runs at once and the task yields
        /// null, so awaiting callers finish and their close logic still runs.
        /// </summary>
        public static Task<T> AddWindowToCurrentContainer<T>(Action<T> setupCallback = null, Action onClose = null) where T : UIModalWindow
        {
            var current = CurrentContainer;
            if (current != null)
            {
                return current.InternalAddWindowTask<T>(setupCallback, onClose);
            }
            Debug.LogError("current there is no window container available");
            if (onClose != null)
            {
                onClose.Invoke();
            }
            return Task.FromResult<T>(null);
        }

        /// <summary>
        ///  remove the first instance of certain window type in current containerG
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static Task RemoveWindowFromCurrentContainer<T>(bool instant = false) where T : UIModalWindow
        {
            var current = CurrentContainer;
            if (current != null)
            {
                // Matches in list order, which is focus order, so with two open windows of type T
                // the more recently focused one is closed.
                var index = current.IndexOfWindow<T>();
                if (index > -1)
                {
                    return current.InternalRemoveWindowTask(current.m_activatedWindowList[index], instant);
                }
                return Task.CompletedTask;
            }
            Debug.LogError("current there is no window container available");
            return Task.CompletedTask;
        }

        /// <summary>
        ///  remove certain window board from current container
        /// </summary>
        /// <typeparamref name="T"/>
        /// <param name="window"></param>
        public static Task RemoveWindowFromCurrentContainer(UIModalWindow window, bool instant = false)
        {
            var current = CurrentContainer;
            if (current != null)
            {
                return current.InternalRemoveWindowTask(window, instant);
            }
            Debug.LogError("current there is no window container available");
            return Task.CompletedTask;
        }

        public static Task RemoveAllWindowFromCurrentContainer(bool instant = false)
        {
            var current = CurrentContainer;
            if (current != null)
            {
                return current.InternalRemoveAllWindow(instant);
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// True only if a window of type T or a subclass is open in the current screen's container
        /// and T still has a configured prefab.
        /// </summary>
        public static bool CurrentScreenHasWindow<T>() where T : UIModalWindow
        {
            var c = CurrentContainer;
            return c != null && c.HasWindow<T>();
        }
        #endregion

        /// <summary>
        /// Get returns the same pooled instance for a type, so asking for a window type that is
        /// already open reuses that instance, which stays listed once in the active list.
        /// </summary>
        private async Task<T> InternalAddWindowTask<T>(Action<T> setupCallback, Action onClose) where T : UIModalWindow
        {
            // A type with no configured prefab ends the request at once with null, and onClose
            // still runs so the caller's close path is kept.
            if (!UIWindowConfig.Instance.TryGetWindowPrefab<T>(out var windowPrefab))
            {
                onClose?.Invoke();
                Debug.LogError("cant get window prefab of " + typeof(T).Name + " from config", UIWindowConfig.Instance);
                return null;
            }
            try
            {
                // Reopening a type that is already open shows the same instance again and appends
                // a second close callback; both callbacks run when that single window closes.
                var window = Get(windowPrefab);
                window.SetContainerWindowShowSfx(m_windowShowSfx);
                window.SetContainerWindowHideSfx(m_windowHideSfx);

                if (!m_closeCallbacks.TryGetValue(window, out var closeEvent))
                {
                    closeEvent = new List<Action>();
                    m_closeCallbacks.Add(window, closeEvent);
                }
                closeEvent.Add(onClose);

                if (!m_activatedWindowList.Contains(window))
                {
                    m_activatedWindowList.Add(window);
                }
                // The setup callback is attached to ShowBegin, so it configures the window when
                // Show raises that event. An exception thrown in it is logged and does not stop
                // the show.
                Action onShowBegin = () =>
                {
                    try
                    {
                        setupCallback?.Invoke(window);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, window.gameObject);
                    }
                };
                if (setupCallback != null)
                {
                    window.ShowBegin += onShowBegin;
                }
                await window.Show();
                // Detached after the show, so a later Show of the same pooled instance does not
                // run this request's setup again.
                if (setupCallback != null)
                {
                    window.ShowBegin -= onShowBegin;
                }
                // Focus and the add notifications come only after Show finishes. The touch handler
                // then lets a click on the window bring it to the front.
                FocusWindow(window);
                OnWindowAdded?.Invoke(this, window);
                EventBus.Dispatch<UIModalWindow>(UIEvents.ON_WINDOW_SHOWED, window);
                window.OnWindowGetTouched += OnWindowGetTouched;

                return window;
            }
            catch (Exception e)
            {
                // A failure in pooling or showing is logged and reported to the caller as a close
                // with a null result.
                Debug.LogException(e, this);
                onClose?.Invoke();
                return null;
            }
        }

        /// <summary>
        /// Closes the first open window of type T in focus order; if none matches, the task is
        /// already complete.
        /// </summary>
        public Task InternalRemoveWindow<T>(bool instant = false) where T : UIModalWindow
        {
            var index = IndexOfWindow<T>();
            if (index > -1)
            {
                return InternalRemoveWindowTask(m_activatedWindowList[index], instant);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only windows listed in this container are closed, so a window that is already closed is
        /// ignored.
        /// </summary>
        public Task InternalRemoveWindow(UIModalWindow window, bool instant = false)
        {
            if (m_activatedWindowList.Contains(window))
            {
                return InternalRemoveWindowTask(window, instant);
            }
            return Task.CompletedTask;
        }

        private async Task InternalRemoveWindowTask(UIModalWindow window, bool instant = false)
        {
            try
            {
                var windowIndex = IndexOfWindow(window);
                if (windowIndex > -1)
                {
                    // Removed before hiding, so focus and type lookups stop seeing the window
                    // while it animates out.
                    m_activatedWindowList.Remove(window);
                    window.OnWindowGetTouched -= OnWindowGetTouched;
                    if (instant)
                    {
                        window.HideInstant();
                        Store(window);
                        OnWindowRemoved?.Invoke(this, window);
                    }
                    else
                    {
                        // An add of the same type can reopen the window while it hides. The
                        // Contains check then keeps the live instance from being stored and
                        // deactivated.
                        await window.Hide();
                        if (!m_activatedWindowList.Contains(window))
                        {
                            Store(window);
                        }
                        OnWindowRemoved?.Invoke(this, window);
                    }
                }
                // The hidden event and any recorded close callbacks run even when the window was
                // not in the list. Each callback is wrapped on its own, so one that throws does
                // not skip the rest.
                EventBus.Dispatch(UIEvents.ON_WINDOW_HIDDEN, window);
                if (m_closeCallbacks.TryGetValue(window, out var closeEvent))
                {
                    foreach (var close in closeEvent)
                    {
                        try
                        {
                            close?.Invoke();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e, window);
                        }
                    }
                    m_closeCallbacks.Remove(window);
                }

                // Focus goes to the head of the list, or to null once no window is left.
                if (m_activatedWindowList.Count > 0)
                {
                    // For example, closing C from [C,A,B] leaves [A,B] and focuses A, which is
                    // already at the head and so is only raised to the last sibling.
                    FocusWindow(m_activatedWindowList[0]);
                }
                else
                {
                    FocusWindow(null);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Closes every open window in one pass, runs all close callbacks and reports focus as
        /// null. With instant false, the returned task completes once every hide has finished.
        /// </summary>
        public Task InternalRemoveAllWindow(bool instant = false)
        {
            var count = m_activatedWindowList.Count;
            var tasks = new List<Task>();
            for (int i = 0; i < count; i++)
            {
                var window = m_activatedWindowList[i];
                if (!instant)
                {
                    // The store waits for the hide to end and is skipped if the window was
                    // reopened in the meantime.
                    tasks.Add(window.Hide().UnityContinueWith(() =>
                    {
                        if (!m_activatedWindowList.Contains(window))
                        {
                            Store(window);
                        }
                    }));
                }
                else
                {
                    window.HideInstant();
                    Store(window);
                }
                // Removal is reported at once, before any animated hide has completed.
                OnWindowRemoved?.Invoke(this, window);
                if (m_closeCallbacks.TryGetValue(window, out var closeEvents))
                {
                    for (int j = 0, len = closeEvents.Count; j < len; j++)
                    {
                        closeEvents[j]?.Invoke();
                    }
                    m_closeCallbacks.Remove(window);
                }
            }
            // Cleared only after the loop, because the loop reads the list by index up to the
            // count taken at the start.
            m_activatedWindowList.Clear();
            OnFocusedWindowChanged?.Invoke(this, null);
            if (!instant)
            {
                return Task.WhenAll(tasks);
            }
            return Task.CompletedTask;
        }

        public bool HasWindow<T>() where T : UIModalWindow
        {
            if (IndexOfWindow<T>() > -1)
            {
                if (!UIWindowConfig.Instance.TryGetWindowPrefab<T>(out var windowPrefab))
                {
                    Debug.LogError("cant get window prefab of " + typeof(T).Name + " from config", UIWindowConfig.Instance);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null window reports null focus and leaves the list alone. Any other window moves to
        /// the head and becomes the last sibling, so it draws above its sibling windows.
        /// </summary>
        public void FocusWindow(UIModalWindow window)
        {
            if (window == null)
            {
                OnFocusedWindowChanged?.Invoke(this, null);
                return;
            }
            var index = m_activatedWindowList.FindIndex(wd => wd == window);
            // The others keep their order, so closing the focused window focuses the one before
            // it. For example, focusing index 2 of [A,B,C] gives [C,A,B]. A window not in the
            // list is still drawn on top and reported as focused.
            if (index > -1 && m_activatedWindowList.Count > 1)
            {
                // Skipped when only one window is open, since it is already at index 0.
                m_activatedWindowList.RemoveAt(index);
                m_activatedWindowList.Insert(0, window);
            }
            window.transform.SetAsLastSibling();

            OnFocusedWindowChanged?.Invoke(this, window);
        }

        private int IndexOfWindow<T>() where T : UIModalWindow
        {
            for (int i = 0; i < m_activatedWindowList.Count; i++)
            {
                // Uses is, so an instance of a subclass of T also counts as a match.
                if (m_activatedWindowList[i] is T)
                {
                    return i;
                }
            }
            return -1;
        }

        private int IndexOfWindow(UIModalWindow window)
        {
            // A null window gives -1 without searching the list.
            if (window == null)
            {
                return -1;
            }
            return m_activatedWindowList.IndexOf(window);
        }

        private void OnWindowGetTouched(UIModalWindow window)
        {
            FocusWindow(window);
        }

        /// <summary>
        /// Registered as the screen's cancel check. When a window is open it starts closing the
        /// focused one without awaiting and returns false; with nothing open it returns true.
        /// </summary>
        private bool TryCancel()
        {
            if (m_activatedWindowList.Count > 0)
            {
                InternalRemoveWindow(m_activatedWindowList[0]);
                return false;
            }
            return true;
        }

        protected override void OnMonoAwake()
        {
            m_rectTransform = transform as RectTransform;
        }

        private void OnEnable()
        {
            // A container with no owner screen disables itself and never registers, so it can
            // never become CurrentContainer.
            if (m_screen == null)
            {
                enabled = false;
                Debug.LogError("window container " + gameObject.name + " doesnt have owner screen", gameObject);
                return;
            }
            _windowContainers.Add(this);
            m_screen.AddChild(this);
            m_screen.RegistCancelCheck(TryCancel);
        }

        private void OnDisable()
        {
            if (m_screen == null)
            {
                return;
            }
            // Windows are closed instantly, so they are stored before the container leaves the
            // registry and releases its cancel check.
            if (m_activatedWindowList.Count > 0)
            {
                InternalRemoveAllWindow(true);
            }
            _windowContainers.Remove(this);
            m_screen.ReleaseCancelCheck(TryCancel);
            m_screen.RemoveChild(this);
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            if (m_removeAllWindowWhenScreenHide == true)
            {
                InternalRemoveAllWindow();
            }
        }

        /// <summary>
        /// The first request for type T creates the window under this container's RectTransform and
        /// caches it under typeof(T). Later requests return the cached instance, even after Store
        /// has put it away.
        /// </summary>
        private T Get<T>(T prefab) where T : UIModalWindow
        {
            if (!m_pool.TryGetValue(typeof(T), out var item))
            {
                var window = UIPool.Instance.GetUnique<T>(prefab, m_rectTransform);
                m_pool.Add(typeof(T), window);
                return window;
            }

            return item as T;
        }

        /// <summary>
        /// Hands the window back through IPooledExtensions, then deactivates it if it is still
        /// active.
        /// </summary>
        private void Store(Component window)
        {
            IPooledExtensions.Store(window.gameObject);
            if (window.gameObject.activeSelf)
            {
                window.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Base for UI widgets with a show and hide lifecycle, driven through a UIEventDispatcher's Show
 * event. ShowTask and HideTask each take over the widget's current cancellation scope and wait on
 * the previous one. They then activate or deactivate the GameObject and fire notifications around
 * the dispatched animation. Each notification first recurses into registered child widgets that
 * meet its condition, then runs the widget's own virtual hook and event. Start shows the widget
 * instantly unless a show or hide has already initialized it.
 */
using Oblelin.Engine.UI;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    [DefaultExecutionOrder(-20)]
    public class UIWidget : MonoBehaviour, IUIWidget, IUIBuiltinEventProvider
    {
        /// <summary>
        /// If left unassigned, Awake fills this from the component that RequireComponent puts on
        /// the same object.
        /// </summary>
        [SerializeField] protected UIEventDispatcher m_dispatcher = null;
        [SerializeField, Tooltip("Children will also receive Hide/Show events from this widget")]
        private UIWidget[] m_children;

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        public virtual UIEvent BuiltInEvents => UIEvent.Show;

        public event Action ShowBegin;
        public event Action Shown;

        public event Action HideBegin;
        public event Action Hidden;

        /// <summary>
        /// This is the latest requested direction, set before any await. ShowTask checks it after
        /// waiting, so it does not activate the object when a hide has been requested since.
        /// </summary>
        private bool m_showing = true;
        /// <summary>
        /// Starts as UICancellationScope.Empty, so the very first request has a scope to wait on.
        /// It is swapped only under m_lock.
        /// </summary>
        private IUIProcess m_currentProcess = UICancellationScope.Empty;
        private object m_lock = new object();

        /// <summary>
        /// Set by the first show or hide that gets past its early-return check. Until then
        /// IsShowing is false whenever a dispatcher exists.
        /// </summary>
        public bool HasInited { get; private set; } = false;
        /// <summary>
        /// With a dispatcher, the widget is showing only if the dispatcher's Show state is active
        /// and the widget is initialized; without one, it falls back to isActiveAndEnabled.
        /// </summary>
        public bool IsShowing => m_dispatcher != null ? m_dispatcher.State.IsActive(UIEvent.Show) && HasInited : isActiveAndEnabled;
        public bool Busy => m_dispatcher != null && m_dispatcher.Busy;

        public void AddChild(UIWidget child)
        {
            // A duplicate is rejected with an error instead of being added twice.
            for (int i = 0; i < m_children.Length; i++)
            {
                if (m_children[i] == child)
                {
                    Debug.LogError($"child_{child} already registered", gameObject);
                    return;
                }
            }

            // The array grows by one per add; array order is the order in which children are
            // notified.
            System.Array.Resize(ref m_children, m_children.Length + 1);
            m_children[m_children.Length - 1] = child;
        }

        public void RemoveChild(UIWidget child)
        {
            for (int i = 0; i < m_children.Length; i++)
            {
                if (m_children[i] == child)
                {
                    if (i != m_children.Length - 1)
                    {
                        // Later entries shift left to keep order, then the array shrinks. For
                        // example, removing B from [A,B,C] gives [A,C,C], then [A,C].
                        for (int j = i; j < m_children.Length - 1; j++)
                        {
                            m_children[j] = m_children[j + 1];
                        }
                    }

                    System.Array.Resize(ref m_children, m_children.Length - 1);
                    return;
                }
            }

            Debug.LogError($"child_{child} didnt regist", gameObject);
        }

        /// <summary>
        /// SetVisible and ToggleVisibility start the operation without returning its task.
        /// </summary>
        public void SetVisible(bool visible)
        {
            if (visible)
                Show();
            else
                Hide();
        }

        public void ToggleVisibility()
        {
            if (IsShowing)
                Hide();
            else
                Show();
        }

        public Task SetVisibility(bool visible, bool instant = false, CancellationToken cancellationToken = default)
        {
            if (visible)
                return ShowTask(instant, cancellationToken).UnityDebugCatch();
            else
                return HideTask(instant, cancellationToken).UnityDebugCatch();
        }

        #region Show
        public Task Show(CancellationToken cancellationToken = default) => ShowTask(false, cancellationToken).UnityDebugCatch();
        public void ShowInstant() => ShowTask(true, CancellationToken.None).UnityDebugCatch();

        private async Task ShowTask(bool instant, CancellationToken cancellationToken)
        {
            m_showing = true;
            // The scope is disposed when this method ends, after the dispatch has been awaited.
            using var cancelScope = new UICancellationScope(cancellationToken);

            IUIProcess oldScope;
            // Each request takes over the current slot and keeps the previous scope to wait on, so
            // a later request supersedes this one.
            lock (m_lock)
            {
                oldScope = m_currentProcess;
                m_currentProcess = cancelScope;
            }

            // The previous show or hide is waited on through its scope before this one touches the
            // object.
            await oldScope.CancelWait();
            // Already shown after initialization: the method returns and no notifications fire.
            if (IsShowing && HasInited)
                return;

            NotifyBeforeShow();
            // Activation is skipped if the component is disabled or a hide was requested
            // meanwhile; the notifications and dispatch still run.
            if (enabled && m_showing)
                gameObject.SetActive(true);

            NotifyShowBegin();
            // Marked initialized before the dispatch, so IsShowing can turn true once the
            // dispatcher reports Show active.
            HasInited = true;

            if (m_dispatcher != null)
            {
                try
                {
                    // A cancelled animation is swallowed, so Shown still fires when a newer
                    // request interrupted the show.
                    await m_dispatcher.Dispatch(UIEvent.Show, true, instant, cancelScope.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }

            NotifyShown();
        }
        #endregion

        #region Hide
        public Task Hide(CancellationToken cancellationToken = default) => HideTask(false, cancellationToken).UnityDebugCatch();

        private async Task HideTask(bool instant, CancellationToken cancellationToken)
        {
            m_showing = false;
            using var cancelScope = new UICancellationScope(cancellationToken);

            IUIProcess oldScope;
            lock (m_lock)
            {
                oldScope = m_currentProcess;
                m_currentProcess = cancelScope;
            }

            await oldScope.CancelWait();
            // Already hidden after initialization: the method returns and no notifications fire.
            if (!IsShowing && HasInited)
                return;

            // When the first operation on the widget is a hide, the object is deactivated right
            // away, before any animation, and marked initialized.
            if (!HasInited && enabled && !m_showing)
            {
                gameObject.SetActive(false);
                HasInited = true;
            }

            NotifyHideBegin();

            if (m_dispatcher != null)
            {
                try
                {
                    // Cancellation is swallowed here too, so deactivation and Hidden still follow
                    // an interrupted hide.
                    await m_dispatcher.Dispatch(UIEvent.Show, false, instant, cancelScope.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }

            // Deactivation comes after the dispatch and BeforeHide, so the hide animation runs
            // while the object is still active.
            NotifyBeforeHide();
            gameObject.SetActive(false);
            NotifyHidden();
        }

        public void HideInstant() => HideTask(true, CancellationToken.None).UnityDebugCatch();
        #endregion

        /// <summary>
        /// BeforeShow and Hidden reach initialized children that are inactive. ShowBegin, Shown,
        /// BeforeHide and HideBegin reach initialized children that are active and enabled.
        /// </summary>
        private void NotifyBeforeShow()
        {
            foreach (var child in m_children)
            {
                if (child == null)
                {
                    Debug.LogError("UIWidget_" + name + " has invalid child", gameObject);
                    continue;
                }

                if (child == this)
                {
                    Debug.LogError("the children of UIWidget_" + name + " contain itself", gameObject);
                    continue;
                }

                if (child.HasInited && !child.isActiveAndEnabled)
                    child.NotifyBeforeShow();
            }

            OnBeforeShow();
        }

        private void NotifyShowBegin()
        {
            foreach (var child in m_children)
            {
                if (child == null)
                {
                    Debug.LogError("UIWidget_" + name + " has invalid child", gameObject);
                    continue;
                }

                if (child == this)
                {
                    Debug.LogError("the children of UIWidget_" + name + " contain itself", gameObject);
                    continue;
                }

                if (child.isActiveAndEnabled && child.HasInited)
                    child.NotifyShowBegin();
            }

            // In every notification, children are handled before this widget's own hook and event.
            OnShowBegin();
            ShowBegin?.Invoke();
        }

        private void NotifyShown()
        {
            foreach (var child in m_children)
            {
                if (child == null)
                {
                    Debug.LogError("UIWidget_" + name + " has invalid child", gameObject);
                    continue;
                }

                if (child == this)
                {
                    Debug.LogError("the children of UIWidget_" + name + " contain itself", gameObject);
                    continue;
                }

                if (child.isActiveAndEnabled && child.HasInited)
                    child.NotifyShown();
            }

            OnShown();
            Shown?.Invoke();
        }

        protected virtual void OnBeforeShow() { }
        protected virtual void OnShowBegin() { }
        protected virtual void OnShown() { }

        #region NotifyInternal
        private void NotifyBeforeHide()
        {
            foreach (var child in m_children)
            {
                if (child == null)
                {
                    Debug.LogError("UIWidget_" + name + " has invalid child", gameObject);
                    continue;
                }

                if (child == this)
                {
                    Debug.LogError("the children of UIWidget_" + name + " contain itself", gameObject);
                    continue;
                }

                if (child.HasInited && child.isActiveAndEnabled)
                    child.NotifyBeforeHide();
            }

            BeforeHidden();
        }

        private void NotifyHideBegin()
        {
            foreach (var child in m_children)
            {
                if (child == null)
                {
                    Debug.LogError("UIWidget_" + name + " has invalid child", gameObject);
                    continue;
                }

                if (child == this)
                {
                    Debug.LogError("the children of UIWidget_" + name + " contain itself", gameObject);
                    continue;
                }

                if (child.HasInited && child.isActiveAndEnabled)
                    child.NotifyHideBegin();
            }

            OnHideBegin();
            HideBegin?.Invoke();
        }

        private void NotifyHidden()
        {
            foreach (var child in m_children)
            {
                if (child == null)
                {
                    Debug.LogError("UIWidget_" + name + " has invalid child", gameObject);
                    continue;
                }

                if (child == this)
                {
                    Debug.LogError("the children of UIWidget_" + name + " contain itself", gameObject);
                    continue;
                }

                // Runs after this object was deactivated, so it reaches initialized children that
                // are now inactive.
                if (child.HasInited && !child.isActiveAndEnabled)
                    child.NotifyHidden();
            }

            OnHidden();
            Hidden?.Invoke();
        }

        protected virtual void BeforeHidden() { }
        protected virtual void OnHideBegin() { }
        protected virtual void OnHidden() { }
#endregion

        /// <summary>
        /// Unity's Awake, Start and OnDestroy are private here; subclasses hook in through the
        /// OnMono virtual methods.
        /// </summary>
        private void Awake()
        {
            if (m_dispatcher == null)
                m_dispatcher = GetComponent<UIEventDispatcher>();

            OnMonoAwake();
        }

        private void Start()
        {
            // A widget that has not been shown or hidden by Start is shown instantly, so widgets
            // start visible unless told otherwise.
            if (!HasInited)
                ShowInstant();

            OnMonoStart();
        }

        private void OnDestroy()
        {
            // Cancels whichever show or hide scope is current when the object is destroyed.
            m_currentProcess.Cancel();
            OnMonoDestroy();
        }

        protected virtual void OnMonoAwake() { }
        protected virtual void OnMonoStart() { }
        protected virtual void OnMonoDestroy() { }
    }
}

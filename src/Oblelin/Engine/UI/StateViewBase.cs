/*
 * A ViewUI whose refresh first lets the subclass update its own state through UpdateState and then
 * calls Refresh on m_updateTargets with the same arguments; on clear it resets the dispatcher to
 * TState's zero value. StateViewWidget adds show, hide and child handling by forwarding to a
 * UIWidget.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Carry same data to multiple targets.
    /// With an embedded state dispatcher.
    /// </summary>
    public abstract class StateView<TData, TState> : ViewUI<TData>, IValidable, IUIEnumEventProvider<TState> where TState : unmanaged, System.Enum
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        [SerializeField]
        private DataReceiver<TData>[] m_updateTargets;

        #region IEventProvider
        protected UIEventDispatcher Dispatcher => m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        #endregion

        protected abstract void UpdateState(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken);

        protected sealed override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // Refresh is sealed, so subclasses customise only UpdateState, and the targets always
            // refresh after the state has been applied, on the same process.
            UpdateState(process, instant, cancellationToken);

            m_updateTargets.Refresh(process, instant, cancellationToken);
        }

        protected override void OnClear(bool instant, IAnimationProcess process)
        {
            base.OnClear(instant, process);
            // If TState is registered as a mask event, the zero value goes through SetFlag; if it
            // is registered otherwise or not registered at all, it goes through SetState. Either
            // result joins the caller's process.
            if(UIEventIds.TryGetId(typeof(TState), out var eventId) && UIEventIds.IsMask(eventId))
            {
                process.Add(m_dispatcher.SetFlag<TState>(default, instant));
            }
            else
            {
                process.Add(m_dispatcher.SetState<TState>(default, instant));
            }
        }

        public bool IsValid() => m_dispatcher != null;
    }

    public abstract class StateViewWidget<TData, TState> : StateView<TData, TState>, IUIWidget where TState : unmanaged, System.Enum
    {
        [SerializeField]
        private UIWidget m_widget;

        public event System.Action Shown
        {
            // Handlers attach directly to the widget's own events, so m_widget must be assigned
            // before anyone subscribes.
            add => m_widget.Shown += value;
            remove => m_widget.Shown -= value;
        }
        public event System.Action Hidden
        {
            add => m_widget.Hidden += value;
            remove => m_widget.Hidden -= value;
        }

        public bool IsShowing => m_widget.IsShowing;

        public bool Busy => m_widget.Busy;

        /// <summary>
        /// Each widget member below forwards to m_widget without logic of its own.
        /// </summary>
        public void AddChild(UIWidget child)
        {
            m_widget.AddChild(child);
        }

        public void RemoveChild(UIWidget child)
        {
            m_widget.RemoveChild(child);
        }

        public System.Threading.Tasks.Task Hide(System.Threading.CancellationToken cancellationToken = default)
        {
            return m_widget.Hide(cancellationToken);
        }

        public void HideInstant()
        {
            m_widget.HideInstant();
        }

        public System.Threading.Tasks.Task Show(System.Threading.CancellationToken cancellationToken = default)
        {
            return m_widget.Show(cancellationToken);
        }

        public void ShowInstant()
        {
            m_widget.ShowInstant();
        }
    }
}

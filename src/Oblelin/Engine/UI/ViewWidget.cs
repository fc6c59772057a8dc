/*
 * A ViewUI that also acts as a widget by forwarding show, hide, child and state members to
 * m_widget. RequireComponent ensures that a UIWidget exists on the same GameObject, but m_widget
 * is a serialized reference and must still be assigned. Event subscriptions attach directly to
 * that widget's events.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIWidget))]
    public abstract class ViewWidget<TData> : ViewUI<TData>, IUIWidget
    {
        [SerializeField]
        private UIWidget m_widget;

        public UIWidget SelfWdiget => m_widget;

        public event System.Action Shown
        {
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

        public void AddChild(UIWidget child)
        {
            m_widget.AddChild(child);
        }

        public void RemoveChild(UIWidget child)
        {
            m_widget.RemoveChild(child);
        }

        public Task Hide(System.Threading.CancellationToken cancellationToken = default)
        {
            return m_widget.Hide(cancellationToken);
        }

        public void HideInstant()
        {
            m_widget.HideInstant();
        }

        public Task Show(System.Threading.CancellationToken cancellationToken = default)
        {
            // The returned task is the widget's own show task, with the token passed through
            // unchanged.
            return m_widget.Show(cancellationToken);
        }

        public void ShowInstant()
        {
            m_widget.ShowInstant();
        }
    }
}

/*
 * Component placed on each list row that turns list lifecycle events into flag triggers on a
 * UIEventDispatcher, looked up in Awake on this object or a parent when none is serialized.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class ListViewModelEventProvider : MonoBehaviour, IUIEnumEventProvider<ListViewModelEventProvider.ListViewModelEvent>
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// Values are distinct bits, so events can be combined into one flag mask.
        /// </summary>
        [Flags]
        public enum ListViewModelEvent
        {
            Created = 1,
            Added = 2,
            Removed = 4,
            Moved = 8,
        }

        private void Awake()
        {
            if(!m_dispatcher)
            {
                m_dispatcher = GetComponentInParent<UIEventDispatcher>();
            }
        }

        /// <summary>
        /// Each trigger returns the dispatcher's Task for callers that want to await it.
        /// </summary>
        public Task TriggerCreated() => m_dispatcher.TriggerFlag(ListViewModelEvent.Created);
        public Task TriggerAdd() => m_dispatcher.TriggerFlag(ListViewModelEvent.Added);
        public Task TriggerRemoved() => m_dispatcher.TriggerFlag(ListViewModelEvent.Removed);
        public Task TriggerMoved() => m_dispatcher.TriggerFlag(ListViewModelEvent.Moved);

    }
}

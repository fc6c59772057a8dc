/*
 * Shows up to m_maxElementCount pop-ups in a ListView and queues the rest. m_showingData is kept
 * in the same order as the list view's elements, and Remove and TryRefreshData look up elements by
 * an index from m_showingData. Each shown element's OnNotificationEnd removes that element and
 * promotes one queued item. Promotion takes the last item in the queue, so the most recently
 * queued data shows next.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [Serializable]
    public class NotificationPopupElementListView<TData>
    {
        /// <summary>
        /// The inspector clamps this to at least one visible pop-up.
        /// </summary>
        [SerializeField, Min(1)] private int m_maxElementCount = 1;
        [SerializeField] private ListView m_elementListView;
        [SerializeField] private NotificationPopupElement<TData> m_elementPrefab;

        private readonly List<TData> m_showingData = new();
        private readonly List<TData> m_queuedNotifaction = new();

        public IReadOnlyList<TData> ShowingData => m_showingData;

        public IReadOnlyList<TData> QueuedData => m_queuedNotifaction;

        public void Add(TData data)
        {
            // A non-empty queue sends new data to the queue even when a slot is open. Example:
            // with max 2 and two pop-ups showing, Add(A) then Add(B) queues both; when one pop-up
            // ends, B shows before A.
            if(m_queuedNotifaction.Count > 0 || m_elementListView.Count >= m_maxElementCount)
            {
                m_queuedNotifaction.Add(data);
                return;
            }

            ShowNotification(data);
        }

        /// <summary>
        /// Queued data is simply dropped. Showing data has its timer cancelled, its handler
        /// detached and its element removed, and the freed slot goes to the last queued item. With
        /// equal entries, only the first match is affected.
        /// </summary>
        public void Remove(TData data, bool instant)
        {
            if(m_queuedNotifaction.Contains(data))
            {
                m_queuedNotifaction.Remove(data);
                return;
            }

            var index = m_showingData.IndexOf(data);
            if(index > -1)
            {
                m_showingData.Remove(data);
                // If the element at that index is not a NotificationPopupElement, the data still
                // leaves m_showingData, but the element stays and nothing is promoted.
                if(m_elementListView[index] is NotificationPopupElement<TData> element)
                {
                    element.OnNotificationEnd -= OnNotificationEnd;
                    element.Cancel();
                    m_elementListView.Remove(element, instant);

                    var lastQueuedIndex = m_queuedNotifaction.Count;
                    if(lastQueuedIndex > 0)
                    {
                        var queuedElement = m_queuedNotifaction[lastQueuedIndex - 1];
                        m_queuedNotifaction.RemoveAt(lastQueuedIndex - 1);
                        ShowNotification(queuedElement);
                    }
                }
            }
        }

        public void RemoveAll(bool instant = false)
        {
            // The queue is cleared first, so removing the elements promotes nothing.
            ClearQueuedData();

            var lastIndex = m_elementListView.Count;
            for(int i = 0; i < lastIndex; i++)
            {
                if(m_elementListView[i] is NotificationPopupElement<TData> element)
                {
                    element.OnNotificationEnd -= OnNotificationEnd;
                    // Cancelling and detaching each element means no pending timer can call
                    // OnNotificationEnd after the list has been emptied.
                    element.Cancel();
                }
            }

            m_showingData.Clear();
            m_elementListView.RemoveAll(instant);
        }

        /// <summary>
        /// Replaces data in place. A showing element is set up again and its stay timer restarts
        /// from zero, while queued data keeps its position. Returns false when prevData is in
        /// neither list.
        /// </summary>
        public bool TryRefreshData(TData prevData, TData nextData)
        {
            var index = m_showingData.IndexOf(prevData);
            if(index > -1)
            {
                if(m_elementListView[index] is NotificationPopupElement<TData> element)
                {
                    m_showingData[index] = nextData;
                    // The handler is detached before Cancel and attached again after Setup, which
                    // leaves exactly one subscription.
                    element.OnNotificationEnd -= OnNotificationEnd;
                    element.Cancel();
                    element.Setup(nextData);
                    element.OnNotificationEnd += OnNotificationEnd;
                    element.Play();
                    return true;
                }
            }
            else if((index = m_queuedNotifaction.IndexOf(prevData)) > -1)
            {
                m_queuedNotifaction[index] = nextData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first queued match, or default and false when nothing matches.
        /// </summary>
        public bool TryGetQueuedData(Predicate<TData> dataPredicate, out TData data)
        {
            var index = m_queuedNotifaction.FindIndex(dataPredicate);
            if(index < 0)
            {
                data = default;
                return false;
            }

            data = m_queuedNotifaction[index];
            return true;
        }

        public bool TryGetShowingData(Predicate<TData> dataPredicate, out TData data)
        {
            var index = m_showingData.FindIndex(dataPredicate);
            if(index < 0)
            {
                data = default;
                return false;
            }

            data = m_showingData[index];
            return true;
        }

        public void ClearQueuedData()
        {
            m_queuedNotifaction.Clear();
        }

        private void ShowNotification(TData data)
        {
            var element = m_elementListView.Add(m_elementPrefab, false);
            element.Setup(data);
            // The data is appended at the same end as the new list element, which keeps the two
            // lists in the same order.
            m_showingData.Add(data);
            element.OnNotificationEnd += OnNotificationEnd;
        }

        /// <summary>
        /// The element is removed with animation, and the freed slot goes to the last queued item.
        /// </summary>
        private void OnNotificationEnd(NotificationPopupElement<TData> element)
        {
            element.OnNotificationEnd -= OnNotificationEnd;
            m_showingData.Remove(element.Data);
            m_elementListView.Remove(element, false);

            var lastIndex = m_queuedNotifaction.Count;
            if(lastIndex > 0)
            {
                var queuedElement = m_queuedNotifaction[lastIndex - 1];
                m_queuedNotifaction.RemoveAt(lastIndex - 1);
                ShowNotification(queuedElement);
            }
        }
    }
}

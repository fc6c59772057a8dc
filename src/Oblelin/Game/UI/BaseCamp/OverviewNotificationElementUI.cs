/*
 * Maintains a list of notification entry widgets keyed by each pack's context. ForceRefresh
 * rebuilds the whole list without popups. Add inserts one entry and also queues it for the popup
 * view. Remove deletes the entry for a given context. Each change updates the count text and
 * dispatches the HasInfoEntries event with whether the list is non-empty.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class OverviewNotificationElementUI : MonoBehaviour, IUIEnumEventProvider<BaseOverviewNotificationLevel>, IUICustomEventProvider
    {
        [SerializeField]
        private NotificationPopupElementListView<OverviewNotificationEntry> m_popNotificationView
            = new NotificationPopupElementListView<OverviewNotificationEntry>();

        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        [SerializeField]
        private ListView m_entryListView;

        [SerializeField]
        private OverviewNotificationEntryUI m_entryPrefab;

        [SerializeField]
        private IntegerTextTarget m_entryCount;

        [SerializeField]
        private BaseOverviewNotificationLevel m_tempLevel;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// Maps each context to its widget, so Add can reject duplicate contexts and Remove can
        /// find the widget to delete.
        /// </summary>
        Dictionary<object, OverviewNotificationEntryUI> m_infoDict = new Dictionary<object, OverviewNotificationEntryUI>();

        private enum State
        {
            /// <summary>
            /// A custom event exposed through AdditionalEvents and dispatched by
            /// UpdateEntryCountText.
            /// </summary>
            HasInfoEntries = 1 << 19
        }

        private static readonly Type _additionalEvents = typeof(State);

        public Type AdditionalEvents => _additionalEvents;

        List<OverviewNotificationEntryPack> m_queuePopInfo = new List<OverviewNotificationEntryPack>();

        public int Count => m_entryListView.Count;

        /// <summary>
        /// Clears the dictionary, the queue and the list, then creates one widget per pack. Nothing
        /// is added to the popup view here. Dictionary.Add throws if two packs share a context.
        /// </summary>
        public void ForceRefresh(IReadOnlyList<OverviewNotificationEntryPack> packs)
        {
            m_infoDict.Clear();
            m_queuePopInfo.Clear();
            m_entryListView.Clear();
            m_queuePopInfo.AddRange(packs);

            var entryCount = m_queuePopInfo.Count;
            var entryPack = new OverviewNotificationEntryPack();
            for (int i = 0; i < entryCount; i++)
            {
                entryPack = m_queuePopInfo[i];
                var ui = m_entryListView.Add(m_entryPrefab);
                ui.Setup(entryPack.Entry);
                m_infoDict.Add(entryPack.Context, ui);
            }

            UpdateEntryCountText();
        }

        public void Add(OverviewNotificationEntryPack pack)
        {
            // A context that is already shown is ignored, so repeated Adds create neither a second
            // widget nor a popup.
            if (m_infoDict.ContainsKey(pack.Context))
            {
                return;
            }

            var ui = m_entryListView.Add(m_entryPrefab);
            ui.Setup(pack.Entry);

            m_infoDict.Add(pack.Context, ui);
            m_popNotificationView.Add(pack.Entry);
            UpdateEntryCountText();
        }

        /// <summary>
        /// An unknown context is a no-op, and the count text stays untouched.
        /// </summary>
        public void Remove(object context)
        {
            if (m_infoDict.ContainsKey(context))
            {
                var entryUI = m_infoDict[context];

                m_infoDict.Remove(context);
                m_entryListView.Remove(entryUI);

                UpdateEntryCountText();
            }
        }

        private void UpdateEntryCountText()
        {
            var count = m_entryListView.Count;
            m_entryCount.SetInstant(count);
            // Dispatches true when at least one entry exists, for example a count of 3; a count of
            // 0 dispatches false.
            m_dispatcher.Dispatch((UIEventMask)State.HasInfoEntries, count > 0);
        }

        private void OnEnable()
        {
            m_dispatcher.SetState(m_tempLevel);
        }

        /// <summary>
        /// Empties the local queue and the popup view's queued data, then removes every popup.
        /// </summary>
        public void ClearPopQueue()
        {
            m_queuePopInfo.Clear();
            m_popNotificationView.ClearQueuedData();
            m_popNotificationView.RemoveAll(true);
        }

        private void OnDisable()
        {
            m_dispatcher.SetState(m_tempLevel);
        }
    }
}

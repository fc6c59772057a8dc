/*
 * Base for behaviours that scan some game state, build notification entry packs for it and push
 * them to a shared notification receiver. Each subclass implements RefreshInfo, which fills
 * m_currentValidPack and m_contextSet and then calls NotifyRefresh. NotifyRefresh drops contexts
 * that are no longer valid before adding the current packs. The first refresh runs in Start, and
 * later ones run whenever the component is re-enabled.
 */
using System.Collections.Generic;
using Oblelin.Game.BaseCamp;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public abstract class BaseOverviewInfoProvider : MonoBehaviour
    {
        [SerializeField] private BaseOverviewNotificationLevel m_infoLevel;
        [SerializeField] private BaseOverviewNotificationUI m_receiver;

        /// <summary>
        /// Packs found by the latest refresh; subclasses rebuild this list on every RefreshInfo.
        /// </summary>
        protected List<OverviewNotificationEntryPack> m_currentValidPack = new();
        /// <summary>
        /// Contexts of the packs found by the latest refresh, compared against the next refresh to
        /// find stale ones.
        /// </summary>
        protected HashSet<object> m_contextSet = new();

        private bool m_hasStart = false;

        public abstract void RefreshInfo();

        public BaseOverviewNotificationLevel InfoLevel => m_infoLevel;
        public IReadOnlyList<OverviewNotificationEntryPack> InfoPackList => m_currentValidPack;

        /// <summary>
        /// Unity calls OnEnable before Start on the first enable, so the m_hasStart guard leaves
        /// that first refresh to Start and prevents a double refresh.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (m_hasStart)
            {
                RefreshInfo();
            }
        }
        
        void Start()
        {
            m_hasStart = true;
            RefreshInfo();
        }

        protected void NotifyRefresh(IReadOnlyList<OverviewNotificationEntryPack> currentList, HashSet<object> contextToRemove)
        {
            // An empty set skips the receiver call; removal runs before AddList so stale entries
            // are gone before the current ones are pushed.
            if (contextToRemove.Count > 0)
            {
                RemoveSet(contextToRemove);
            }

            AddList(currentList);
        }

        protected void Remove(object context)
        {
            m_receiver.Remove(context);
        }

        protected void RemoveSet(HashSet<object> contextSet)
        {
            m_receiver.RemoveSet(contextSet);
        }

        protected void Add(OverviewNotificationEntryPack pack)
        {
            m_receiver.Add(pack);
        }

        protected void AddList(IReadOnlyList<OverviewNotificationEntryPack> packList)
        {
            m_receiver.AddList(packList);
        }
        
        /// <summary>
        /// Key for one notification, made of a main object and a sub object, for example a config
        /// plus the provider that reported it.
        /// </summary>
        protected struct ContextPack
        {
            public object MainContext;
            public object SubContext;

            public ContextPack(object main, object sub)
            {
                MainContext = main;
                SubContext = sub;
            }

            public override int GetHashCode()
            {
                // Combines both hashes, for example with main hash 10 and sub hash 3: (91 + 10) *
                // 7 + 3 = 710. Both fields must be non-null, or GetHashCode throws.
                return (13 * 7 + MainContext.GetHashCode()) * 7 + SubContext.GetHashCode();
            }
        }
    }
}

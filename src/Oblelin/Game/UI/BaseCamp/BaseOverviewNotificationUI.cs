/*
 * Singleton front for three notification lists, one per level (low, medium, high). Each pack is
 * routed to the list matching its entry's level, and removals are applied to all three lists
 * because a context's level is not known at removal time. After every change it raises the static
 * OnNotificationCountChanged event with the new count of the affected level, so listeners can
 * update badges without holding a reference to the instance.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class BaseOverviewNotificationUI : MonoSingleton<BaseOverviewNotificationUI>
    {
        [SerializeField] private OverviewNotificationElementUI m_lowLevelNotification;
        [SerializeField] private OverviewNotificationElementUI m_mediumLevelNotification;
        [SerializeField] private OverviewNotificationElementUI m_highLevelNotification;

        /// <summary>
        /// Raised with a level and that level's count after every Add, and three times, once per
        /// level, after every Remove.
        /// </summary>
        public static event Action<BaseOverviewNotificationLevel, int>  OnNotificationCountChanged;

        /// <summary>
        /// Returns 0 when no singleton instance exists, so callers can query the count before the
        /// UI is loaded.
        /// </summary>
        public static int GetNotificationCount(BaseOverviewNotificationLevel level)
        {
            if (MonoSingleton<BaseOverviewNotificationUI>.Instance == null)
            {
                return 0;
            }

            return MonoSingleton<BaseOverviewNotificationUI>.Instance.GetNotificationElementByLevel(level).Count;
        }
        
        /// <summary>
        /// Goes through Remove for each context, so the three count events fire once per element
        /// rather than once for the whole set.
        /// </summary>
        public void RemoveSet(IEnumerable<object> toRemove)
        {
            foreach (var target in toRemove)
            {
                Remove(target);
            }
        }
        
        /// <summary>
        /// The context is removed from every level list because the caller does not say which level
        /// it was added under.
        /// </summary>
        public void Remove(object context)
        {
            m_lowLevelNotification.Remove(context);
            m_mediumLevelNotification.Remove(context);
            m_highLevelNotification.Remove(context);
            
            // All three counts are reported, even for levels the removal did not change.
            OnNotificationCountChanged?.Invoke(BaseOverviewNotificationLevel.Low, m_lowLevelNotification.Count);
            OnNotificationCountChanged?.Invoke(BaseOverviewNotificationLevel.Medium, m_mediumLevelNotification.Count);
            OnNotificationCountChanged?.Invoke(BaseOverviewNotificationLevel.High, m_highLevelNotification.Count);
        }
        
        public void AddList(IReadOnlyList<OverviewNotificationEntryPack> packList)
        {
            int countNum = packList.Count;
            for (int i = 0; i < countNum; i++)
            {
                Add(packList[i]);
            }
        }

        /// <summary>
        /// The pack goes to the list chosen by its entry's level, and only that level's count is
        /// reported.
        /// </summary>
        public void Add(OverviewNotificationEntryPack pack)
        {
            var targetUI = GetNotificationElementByLevel(pack.Entry.NotificationLevel);
            targetUI.Add(pack);
            OnNotificationCountChanged?.Invoke(pack.Entry.NotificationLevel, targetUI.Count);
        }

        /// <summary>
        /// Any level value outside Low, Medium and High falls back to the low list.
        /// </summary>
        private OverviewNotificationElementUI GetNotificationElementByLevel(BaseOverviewNotificationLevel level) => level switch
        {
            BaseOverviewNotificationLevel.Low    => m_lowLevelNotification,
            BaseOverviewNotificationLevel.Medium => m_mediumLevelNotification,
            BaseOverviewNotificationLevel.High   => m_highLevelNotification,
            _ => m_lowLevelNotification
        };
    }
}

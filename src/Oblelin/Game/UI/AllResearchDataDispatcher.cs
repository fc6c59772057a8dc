/*
 * When enabled, gathers every research entity from the research system group and keeps those whose
 * current state passes the inspector's positive and negative state filters. It builds view data
 * for each one with the configured day offset and interactable flag, sorts the results by
 * remaining days in queue, and adds one prefab entry per research to the list view. Afterwards it
 * dispatches IsEmpty to say whether anything matched. The temporary entity array is released in a
 * finally block, so it is freed even if building or adding an entry throws.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Research;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class AllResearchDataDispatcher : MonoBehaviour, IUIBuiltinEventProvider, IUIEventProvider
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private ResearchState m_positiveFilter;
        [SerializeField] private ResearchState m_negativeFilter;
        [SerializeField] private ListView m_listView;
        [SerializeField] private GameObject m_prefab;
        /// <summary>
        /// Day offset handed to every built view data; Min(0) keeps the inspector value from going
        /// negative.
        /// </summary>
        [SerializeField, Min(0)] private int m_dayOffset;
        [SerializeField] private bool m_interactable;

        /// <summary>
        /// Filled completely before sorting, so the list view receives entries in their final
        /// order; rebuilt on every enable.
        /// </summary>
        private List<ResearchViewData> m_dataCache = new List<ResearchViewData>();
        
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        public UIEvent BuiltInEvents => UIEvent.IsEmpty;

        private void OnEnable()
        {
            // Allocator.TempJob memory must be disposed by hand, which the finally block below
            // does.
            var allResearches = ECS.GetExistingSystem<ResearchSystemGroup>().AllResearches.ToEntityArray(Allocator.TempJob);
            
            try
            {
                // Clearing both first stops entries from piling up when the component is disabled
                // and enabled again.
                m_listView.Clear();
                m_dataCache.Clear();
                
                foreach (var entity in allResearches)
                {
                    if (!MatchFilter(entity, m_positiveFilter, m_negativeFilter))
                    {
                        continue;
                    }
                    
                    m_dataCache.Add(ResearchViewData.Build(entity, m_dayOffset, m_interactable));
                }

                // List.Sort is not stable, so researches with equal remaining days may come out in
                // any relative order.
                m_dataCache.Sort(CompleteEstimationSort);
            
                foreach (var research in m_dataCache)
                {
                    AddResearch(research);
                }

                // Sent only after all entries exist; the value is true when no research passed the
                // filters.
                m_dispatcher.Dispatch(UIEvent.IsEmpty, m_dataCache.Count == 0, true);
            }
            finally
            {
                allResearches.Dispose();
            }
        }
        
        /// <summary>
        /// Ascending by days remaining in queue: 3 against 7 yields -4, so the 3-day research is
        /// listed first.
        /// </summary>
        private int CompleteEstimationSort(ResearchViewData left, ResearchViewData right)
        {
            return left.CompletionEstimation.RemainingDaysInQueue - right.CompletionEstimation.RemainingDaysInQueue;
        }
        
        private void AddResearch(ResearchViewData research)
        {
            m_listView.Add(m_prefab.transform).ISetupChildren(research);
        }

        /// <summary>
        /// A research passes when at least one state set in the positive filter holds for it and no
        /// state set in the negative filter holds. An empty positive filter lets nothing through,
        /// and an empty negative filter excludes nothing. For example, with positive
        /// Unlocked|Queued and negative Done, a queued research that is also done is rejected.
        /// </summary>
        private static bool MatchFilter(Entity research, ResearchState positiveFilter, ResearchState negativeFilter)
        {
            bool result = false;

            result |= GetFilterValue(ResearchState.NotUnlocked, positiveFilter, research);
            result |= GetFilterValue(ResearchState.Unlocked, positiveFilter, research);
            result |= GetFilterValue(ResearchState.Started, positiveFilter, research);
            result |= GetFilterValue(ResearchState.Queued, positiveFilter, research);
            result |= GetFilterValue(ResearchState.Done, positiveFilter, research);

            result &= !GetFilterValue(ResearchState.NotUnlocked, negativeFilter, research);
            result &= !GetFilterValue(ResearchState.Unlocked, negativeFilter, research);
            result &= !GetFilterValue(ResearchState.Started, negativeFilter, research);
            result &= !GetFilterValue(ResearchState.Queued, negativeFilter, research);
            result &= !GetFilterValue(ResearchState.Done, negativeFilter, research);

            return result;
        }

        /// <summary>
        /// True only when the state is set in the given filter value and the research is in that
        /// state right now; NotUnlocked is the negation of the unlock check, and any other state
        /// value yields false.
        /// </summary>
        private static bool GetFilterValue(ResearchState filter, ResearchState filterValue, Entity research)
        {
            switch (filter)
            {
                case ResearchState.NotUnlocked:
                    return filterValue.HasFlag(ResearchState.NotUnlocked) &&
                           !ResearchHelper.CheckIfUnlocked(research);

                case ResearchState.Unlocked:
                    return filterValue.HasFlag(ResearchState.Unlocked) &&
                           ResearchHelper.CheckIfUnlocked(research);

                case ResearchState.Started:
                    return filterValue.HasFlag(ResearchState.Started) &&
                           ResearchHelper.CheckIfStarted(research);

                case ResearchState.Queued:
                    return filterValue.HasFlag(ResearchState.Queued) &&
                           ResearchHelper.CheckIfQueued(research);
                case ResearchState.Done:
                    return filterValue.HasFlag(ResearchState.Done) &&
                           ResearchHelper.CheckIfDone(research);
            }

            return false;
        }
    }
}

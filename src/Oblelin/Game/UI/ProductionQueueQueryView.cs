/*
 * When enabled, rebuilds a list of production entries. It queries every entity that has
 * ProductionBuildingComponent, keeps buildings whose type is selected in the inspector filter, and
 * walks each building's ChildEntityGroup buffer. Only outputs with an active production or a
 * queued production buffer are used. Each such output gets queue view data, stored in m_queueData,
 * and one prefab view per production item. Items can optionally be skipped when they have no
 * current progress, or none even after next-day progress. It finishes by dispatching IsEmpty,
 * which stays true unless at least one item reached view creation.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ProductionQueueQueryView : MonoBehaviour, IUIBuiltinEventProvider, IUIEventProvider
    {
        /// <summary>
        /// Flags can be combined; each one selects a single ProductionBuildingType in MatchFilter.
        /// </summary>
        [Flags]
        public enum ProductionFilter
        {
            Factory   = 0x0001,
            Recycler  = 0x0002,
            Cooking   = 0x0004,
            Farming   = 0x0008,
        }

        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private ProductionFilter m_filter;
        /// <summary>
        /// Passed as showDone to every queue view data built below.
        /// </summary>
        [SerializeField] private bool m_showDone = true;
        
        [SerializeField] private ViewUI<ProductionViewData> m_prefab;
        [SerializeField] private ListView m_container;
        /// <summary>
        /// Days handed to each queue view data.
        /// </summary>
        [SerializeField] private int m_addedDays;

        /// <summary>
        /// The two exclusions are independent; when both are on, an item must pass each check to
        /// get a view.
        /// </summary>
        [SerializeField] private bool m_excludeNoProgress;
        [SerializeField] private bool m_excludeNoProgressNextDay;

        /// <summary>
        /// Holds queue data for every matched output, including outputs whose items were all
        /// excluded from the view.
        /// </summary>
        private List<ProductionViewData.Queue> m_queueData = new List<ProductionViewData.Queue>();

        public UIEvent BuiltInEvents => UIEvent.IsEmpty;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        private void OnEnable()
        {
            m_container.Clear();
            m_queueData.Clear();

            bool isEmpty = true;
            
            // The using blocks dispose the entity array and then the query at the end, even if an
            // exception escapes.
            using (var _queueQuery = ECS.CreateReadOnlyQuery<ProductionBuildingComponent>())
            using (var _queueBuildingEntities = _queueQuery.ToEntityArray(Allocator.TempJob))
            {
                for (var i = 0; i < _queueBuildingEntities.Length; i++)
                {
                    Entity buildingEntity = _queueBuildingEntities[i];
                    if (!MatchFilter(buildingEntity))
                    {
                        continue;
                    }
                    
                    DynamicBuffer<ChildEntityGroup> outputChildren = ECS.EntityManager.GetBuffer<ChildEntityGroup>(buildingEntity);
                    for (int j = 0; j < outputChildren.Length; j++)
                    {
                        Entity outputEntity = outputChildren[j].Value;
                        // An output with neither an active production nor a queue buffer gets no
                        // queue data and no views.
                        if (!ECS.Has<ActiveProductionComponent>(outputEntity) &&
                            !ECS.HasDynamicBuffer<QueuedProduction>(outputEntity))
                        {
                            continue;
                        }

                        var forgeData = new ProductionViewData.Queue(
                            outputEntity,
                            m_addedDays, 
                            true, 
                            showDone: m_showDone);
                        m_queueData.Add(forgeData);

                        foreach (var queueItem in forgeData.Productions)
                        {
                            // Example: an item with progress 0 and next-day progress 5 is dropped
                            // by the first option but kept by the second.
                            if (m_excludeNoProgress && queueItem.CurrentProgress == 0)
                            {
                                continue;
                            }

                            if (m_excludeNoProgressNextDay && queueItem.CurrentProgress + queueItem.NextDayProgress == 0)
                            {
                                continue;
                            }

                            // Cleared before the view is created, so an item whose setup throws
                            // still counts as shown.
                            isEmpty = false;
                            // Each item's failure is logged against this object, so one bad view
                            // does not stop the remaining items.
                            try
                            {
                                var view = m_container.Add(m_prefab);
                                view.ISetupChildren(queueItem);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e, gameObject);
                            }
                        }
                    }
                }
            }
            
            m_dispatcher.Dispatch(UIEvent.IsEmpty, isEmpty, false);
        }

        /// <summary>
        /// Building types not handled by the switch never match.
        /// </summary>
        private bool MatchFilter(Entity productionBuilding)
        {
            ProductionBuildingComponent productionBuildingComponent = productionBuilding.Get<ProductionBuildingComponent>();
            
            switch (productionBuildingComponent.Type)
            {
                case ProductionBuildingType.Cooking:
                    return m_filter.HasFlag(ProductionFilter.Cooking);
                case ProductionBuildingType.Farming:
                    return m_filter.HasFlag(ProductionFilter.Farming);
                case ProductionBuildingType.Production:
                    return m_filter.HasFlag(ProductionFilter.Factory);
                case ProductionBuildingType.Recycling:
                    return m_filter.HasFlag(ProductionFilter.Recycler);
            }

            return false;
        }
        
        
    }
}

/*
 * Keeps an overview notification up while at least one crew expedition entity is finished and no
 * longer ongoing. Awake builds a single entry pack keyed by a private context object, plus the ECS
 * query. On the next-day and mission-finished events, UpdateNotify re-runs the query and either
 * adds the pack or removes it by context through the base class. RefreshInfo does nothing, so
 * those two events are the only triggers.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Localization;
using Oblelin.Game.Phase;
using Oblelin.Game.UI.BaseCamp;
using Game.CrewExpedition;
using UnityEngine;

namespace Game.UI.Notification.OverviewNotification
{
    using System.Collections.Generic;
    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    public class CrewExpeditionMissionFinishedInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        private OverviewNotificationEntryPack m_entryPack;

        /// <summary>
        /// Its identity keys this provider's entry: StopNotify removes the entry by this object,
        /// and Awake registers it in m_contextSet.
        /// </summary>
        private readonly object m_context = new object();
        private HashSet<object> m_emptySet = new HashSet<object>();

        private EntityQueryDesc m_finishedExpeditionMissionQuery;


        private void Awake()
        {
            var entry = new OverviewNotificationEntry(InfoLevel, m_locPack);
            m_entryPack = new OverviewNotificationEntryPack(entry, m_context);
            m_contextSet.Add(m_context);


            // Matches entities that carry the finished component but not the ongoing one.
            m_finishedExpeditionMissionQuery = new EntityQueryDesc
                                               {
                                                   All = new []
                                                   {
                                                       ComponentType.ReadOnly<CrewExpeditionFinishedComponent>()
                                                   },
                                                   None = new[]
                                                   {
                                                       ComponentType.ReadOnly<CrewExpeditionOnGoingComponent>()
                                                   }
                                               };
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventBus.AddListener(PhaseEvents.AFTER_NEXT_DAY, UpdateNotify);
            EventBus.AddListener(CrewExpeditionEvents.ON_EXPEDITION_MISSION_FINISHED, UpdateNotify);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener(PhaseEvents.AFTER_NEXT_DAY, UpdateNotify);
            EventBus.RemoveListener(CrewExpeditionEvents.ON_EXPEDITION_MISSION_FINISHED, UpdateNotify);
        }


        private bool IsAnyExpeditionMissionFinished()
        {
            // A new query is created on each call, and its Temp array is disposed before
            // returning.
            var res = ECS.EntityManager
                           .CreateEntityQuery(m_finishedExpeditionMissionQuery)
                           .ToEntityArray(Unity.Collections.Allocator.Temp);

            // For example, two matches give true and StartNotify, while zero give false and
            // StopNotify.
            var output = res.Length > 0;
            res.Dispose();
            return output;
        }

        private void UpdateNotify()
        {
            if (IsAnyExpeditionMissionFinished())
                StartNotify();
            else
                StopNotify();
        }

        private void StartNotify()
        {
            // Clearing first means only this provider's pack is passed to AddList.
            m_currentValidPack.Clear();
            m_currentValidPack.Add(m_entryPack);
            AddList(m_currentValidPack);
        }

        private void StopNotify()
        {
            var set = new HashSet<object>();
            set.Add(m_entryPack.Context);
            RemoveSet(set);
        }

        public override void RefreshInfo()
        {
        }
    }
}

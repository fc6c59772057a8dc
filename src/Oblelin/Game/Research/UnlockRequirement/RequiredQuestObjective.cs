/*
 * Checks that one quest objective is in a required state (inactive, active, completed or hidden)
 * by querying QuestManager with the configured objective. The event handle listens only for
 * objective-completed events and notifies when the finished objective is the configured one.
 * AddRequirementData adds nothing to the entity.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Quest;
using I2.Loc;
using Unity.Entities;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class RequiredQuestObjective : IUnlockRequirement
    {
        [SerializeField]
        private QuestObjectiveStatus m_requiredQuestObjectiveStatus;

        [SerializeField]
        private QuestObjectiveConfig m_questObjectiveConfig;

        [SerializeField]
        private LocalizedString m_descLockey;

        public QuestObjectiveConfig RequiredQuestObjectiveConfig => 
            this.m_questObjectiveConfig;

        public LocalizedString DescLockey => this.m_descLockey;

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            // A missing objective config is logged and treated as unmet, before any QuestManager
            // query runs.
            if (this.m_questObjectiveConfig == null)
            {
                Debug.LogError("Null QuestObjectiveConfig in RequirementSystem");
                return false;
            }
            // Each status maps to its own QuestManager query. A status not listed falls through to
            // false.
            switch (this.m_requiredQuestObjectiveStatus)
            {
                case QuestObjectiveStatus.Inactive:
                    return Singleton<QuestManager>.Instance.HasInactiveQuestObjective(m_questObjectiveConfig);
                case QuestObjectiveStatus.Active:
                    return Singleton<QuestManager>.Instance.HasActiveQuestObjective(m_questObjectiveConfig);
                case QuestObjectiveStatus.Completed:
                    return Singleton<QuestManager>.Instance.HasCompletedQuestObjective(m_questObjectiveConfig);
                case QuestObjectiveStatus.Hidden:
                    return Singleton<QuestManager>.Instance.HasHiddenQuestObjective(m_questObjectiveConfig);
            }
            return false;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
        }
        
        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);

            Action UnlockRequirementEventDelegate(Action listener)
            {
                // Only completion events are watched, whatever status is required. This handle
                // therefore does not report an objective moving into Inactive, Active or Hidden.
                Action<QuestObjectiveData> onQuestObjectiveCompleted = objective =>
                {
                    // Filters by the configured objective, so completions of other objectives are
                    // ignored.
                    if (objective.QuestObjectiveConfig == this.m_questObjectiveConfig)
                    {
                        listener.Invoke();
                    }
                };

                EventBus
                    .AddListener(
                        QuestEvents.QUESTOBJECTIVE_COMPLETED, 
                        onQuestObjectiveCompleted);

                return () =>
                {
                    EventBus
                        .RemoveListener(
                            QuestEvents.QUESTOBJECTIVE_COMPLETED, 
                            onQuestObjectiveCompleted);
                };
            }
        }
    }
}

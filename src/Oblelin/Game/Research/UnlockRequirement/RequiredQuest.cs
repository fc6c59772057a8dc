/*
 * Tests whether a given quest is currently active or already completed, as chosen by
 * m_requiredQuestStatus, by asking QuestManager. The event handle subscribes to quest-added events
 * for Active and to quest-completed events for every other status. In both cases it filters by the
 * configured quest.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Quest;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class RequiredQuest : IUnlockRequirement
    {
        [SerializeField]
        private QuestStatus m_requiredQuestStatus;

        [SerializeField]
        private QuestConfig m_questConfig;

        [SerializeField]
        private LocalizedString m_descLockey;

        public QuestConfig RequiredQuestConfig => this.m_questConfig;

        public LocalizedString DescLockey => this.m_descLockey;

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            switch (this.m_requiredQuestStatus)
            {
                case QuestStatus.Active:
                    return Singleton<QuestManager>.Instance.HasActiveQuest(m_questConfig);

                case QuestStatus.Completed:
                    return Singleton<QuestManager>.Instance.HasCompletedQuest(m_questConfig);
            }

            // Every status other than Active and Completed is never met.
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
                Action<QuestData> callback = quest =>
                {
                    // Only events about the configured quest trigger a recheck.
                    if (quest.QuestConfig == this.m_questConfig)
                    {
                        listener.Invoke();
                    }
                };
                
                // The subscription mirrors the status check. For statuses that AreRequirementsMet
                // rejects, completion events still arrive, but the check stays false.
                switch (this.m_requiredQuestStatus)
                {
                    case QuestStatus.Active:
                        EventBus.AddListener(QuestEvents.QUEST_ADDED, callback);
                        // Each branch returns its own removal, so the event unsubscribed is always
                        // the one that was subscribed.
                        return () => EventBus.RemoveListener(QuestEvents.QUEST_ADDED, callback);
                    default:
                        EventBus.AddListener(QuestEvents.QUEST_COMPLETED, callback);
                        return () => EventBus.RemoveListener(QuestEvents.QUEST_COMPLETED, callback);
                }
            }
        }
    }
}

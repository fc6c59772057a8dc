/*
 * Completes a research objective in one of two ways: when a matching research finishes, or through
 * the retroactive check when the target research is already done. Only the PurchaseResearch kind
 * listens for research events. The listener is removed on completion, and teardown removes it only
 * when completion has not happened.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;

public class ResearchQuestObjectiveData : QuestObjectiveData
{
    ResearchQuestObjectiveConfig m_researchQuestObjectiveConfig;
    public ResearchQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig):base(questObjectiveConfig)
    {
        m_questObjectiveConfig
            =
            m_researchQuestObjectiveConfig
                = (ResearchQuestObjectiveConfig) questObjectiveConfig;

        // Other objective kinds get no listener and can complete only through
        // RetroactiveCompletionCheck.
        if (m_researchQuestObjectiveConfig.ResearchQuestObjectiveType == ResearchQuestObjectiveType.PurchaseResearch)
        {
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchResearched);
        }
    }
    
    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed
            &&
            m_researchQuestObjectiveConfig.ResearchQuestObjectiveType == ResearchQuestObjectiveType.PurchaseResearch)
        {
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchResearched);
        }
    }
    
    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        if (m_researchQuestObjectiveConfig.ResearchQuestObjectiveType == ResearchQuestObjectiveType.PurchaseResearch)
        {
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchResearched);
        }
    }
    
    void OnResearchResearched(ResearchConfig researchConfig)
    {
        // A null target accepts any finished research; otherwise the research Ids must match.
        if (m_researchQuestObjectiveConfig.TargetResearchConfig == null || m_researchQuestObjectiveConfig.TargetResearchConfig.Id == researchConfig.Id)
        {
            CompleteQuestObjective();
        }
    }

    protected override void RetroactiveCompletionCheck()
    {
        // Without a target there is no specific research to look up, so an objective that accepts
        // any research never completes retroactively.
        if (m_researchQuestObjectiveConfig.TargetResearchConfig != null)
        {
            // Asks the ECS research system group whether the target is already researched, which
            // covers research finished before this objective existed.
            ResearchSystemGroup researchSystemGroup = ECS.GetExistingSystem<ResearchSystemGroup>();
            if (researchSystemGroup.IsResearched(m_researchQuestObjectiveConfig.TargetResearchConfig))
            {
                CompleteQuestObjective();
            }
        }
    }
}

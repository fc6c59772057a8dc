/*
 * Completes an interaction objective from ON_INTERACT_STARTED events, depending on
 * InteractionQuestObjectiveType. It completes either on one matching object, or once enough listed
 * objects have been interacted with. The constructor subscribes the handler for that type, and
 * OnQuestObjectiveCompleted, or DestroyQuestObjectiveData before completion, removes the same one.
 * RetroactiveCompletionCheck handles derelict-building targets by counting existing buildings of
 * the configured BuildingConfig.
 */
using Oblelin.Engine;
using Oblelin.Game.Interactions;
using UnityEngine;
using static Oblelin.Engine.Events.EventBus;

public class InteractionQuestObjectiveData : QuestObjectiveData
{
    private InteractionQuestObjectiveConfig m_interactionQuestObjectiveConfig;

    public InteractionQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig) : base(questObjectiveConfig)
    {
        m_questObjectiveConfig = m_interactionQuestObjectiveConfig = (InteractionQuestObjectiveConfig)questObjectiveConfig;

        switch (m_interactionQuestObjectiveConfig.InteractionQuestObjectiveType)
        {
            case InteractionQuestObjectiveType.InteractWithObject:
                AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractWithObject);
                break;

            case InteractionQuestObjectiveType.InteractWithObjects:
                AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractWithObjects);
                break;
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Completed)
        {
            switch (m_interactionQuestObjectiveConfig.InteractionQuestObjectiveType)
            {
                case InteractionQuestObjectiveType.InteractWithObject:
                    RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractWithObject);
                    break;

                case InteractionQuestObjectiveType.InteractWithObjects:
                    RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractWithObjects);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        switch (m_interactionQuestObjectiveConfig.InteractionQuestObjectiveType)
        {
            case InteractionQuestObjectiveType.InteractWithObject:
                RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractWithObject);
                break;

            case InteractionQuestObjectiveType.InteractWithObjects:
                RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractWithObjects);
                break;
        }
    }

    private void OnInteractWithObject(InteractableObject interactable)
    {
        if (m_interactionQuestObjectiveConfig.InteractionTarget == interactable.UniqueId)
        {
            CompleteQuestObjective();
        }
    }

    private void OnInteractWithObjects(InteractableObject interactable)
    {

        // Each list entry equal to the object's UniqueId adds one to the completion count. An id
        // listed twice therefore counts twice per interaction, and nothing here stops the same
        // object from being counted again on a later interaction.
        for (int i = 0; i < m_interactionQuestObjectiveConfig.InteractionTargets.Count; i++)
        {
            if (m_interactionQuestObjectiveConfig.InteractionTargets[i] == interactable.UniqueId)
            {
                IncreaseCompletionCount();


                // Checked after each increment, so completion happens as soon as the count reaches
                // the maximum.
                if (CompletionCount >= MaxCompletionCount())
                {
                    CompleteQuestObjective();
                }
            }
        }
    }

    protected override void RetroactiveCompletionCheck()
    {
        // Only DerelictBuilding targets have a retroactive check; other target types wait for
        // interaction events.
        if(m_interactionQuestObjectiveConfig.InteractionTargetType == InteractionTargetType.DerelictBuilding)
        {
            // A single existing buildable object built from BuildingConfig is enough.
            if (BasePlanningUtils.GetBuildableObjectNumByConfig(m_interactionQuestObjectiveConfig.BuildingConfig) >= 1)
            {
                CompleteQuestObjective();
            }
        }
    }

    /// <summary>
    /// Example: with three listed targets, a CustomMaxCompletionCount of 0 gives 3, while 2 gives
    /// 2, so two matching interactions complete the objective.
    /// </summary>
    public override int MaxCompletionCount()
    {
        if (m_interactionQuestObjectiveConfig.CustomMaxCompletionCount > 0)
        {
            return m_interactionQuestObjectiveConfig.CustomMaxCompletionCount;
        }

        return m_interactionQuestObjectiveConfig.InteractionTargets.Count;
    }
}

/*
 * Scene component counterpart of the tutorial config action. It passes either its tutorial quest
 * config or its tutorial config to TutorialHelper, chosen by the action type.
 */
using Game.Tutorials;
using I2.Loc;
using UnityEngine;

public class TutorialActionLogic : ActionLogic
{
    [SerializeField]
    private TutorialActionType m_tutorialActionType = default;

    [SerializeField]
    private TutorialQuestConfig m_tutorialQuestConfig = default;

    [SerializeField]
    private TutorialConfig m_tutorialConfig = default;

    public override void ExecuteAction()
    {
        // Other action type values trigger nothing.
        if (m_tutorialActionType == TutorialActionType.TutorialQuestConfig)
        {
            TutorialHelper.TriggerTutorial(m_tutorialQuestConfig);
        }
        else if (m_tutorialActionType == TutorialActionType.TutorialConfig)
        {
            TutorialHelper.TriggerTutorial(m_tutorialConfig);
        }
    }
}

/*
 * Config action that triggers either a tutorial quest config or a plain tutorial config through
 * TutorialHelper, depending on the selected action type.
 */
using Game.Tutorials;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialActionConfig", menuName = "Oblelin/Config/Actions/TutorialActionConfig")]
public class TutorialActionConfig : ActionConfig
{
    [SerializeField]
    private TutorialActionType m_tutorialActionType = default;

    [SerializeField]
    private TutorialConfig m_tutorialConfig = default;

    [SerializeField]
    private TutorialQuestConfig m_tutorialQuestConfig = default;

    public override void ExecuteAction()
    {
        // Only the config that matches the action type is used. Any other type value triggers
        // nothing, and the unselected field is ignored.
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

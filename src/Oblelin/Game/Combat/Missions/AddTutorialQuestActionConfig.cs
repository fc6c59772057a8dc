/*
 * Mission action asset that passes its configured tutorial quest to the QuestManager singleton
 * when executed, without running the base ActionConfig behaviour.
 */
using Oblelin.Engine;
using Game.AI.Scripts;
using UnityEngine;
using Game.Tutorials;

namespace Oblelin.Game.Combat.Missions
{
    [CreateAssetMenu(fileName = "AddTutorialQuestActionConfig", menuName = "Oblelin/Config/Actions/AddTutorialQuestActionConfig")]
    public class AddTutorialQuestActionConfig : ActionConfig
    {
        [SerializeField] private TutorialQuestConfig m_tutorialQuestConfig;
        
        public override void ExecuteAction()
        {
            QuestManager.Instance.AddTutorialQuest(m_tutorialQuestConfig);
        }
    }
}

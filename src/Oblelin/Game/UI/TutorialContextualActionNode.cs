/*
 * Action-graph node that sends OPEN_TUTORIAL_CONTEXTUAL on the EventBus with the configured
 * tutorial type, which TutorialContextualUI listens for. It returns m_nextNode at once, so the
 * graph moves on without waiting for the tutorial to open or close.
 */
using System.Threading.Tasks;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [Node("Game/UI", "TutorialContextual")]
    public class TutorialContextualActionNode : ExecutionNode
    {
        [HideInInspector][OdinSerialize] ExecutionNode m_nextNode = default;

        [SerializeField] TutorialContextualUI.TutorialType m_tutorialType;

        public override Task<ExecutionNode> Execute()
        {
            EventBus.Dispatch(UIEvents.OPEN_TUTORIAL_CONTEXTUAL, m_tutorialType);
            return Task.FromResult(m_nextNode);
        }
    }
}

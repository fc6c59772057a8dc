/*
 * Calls CancelSuicide on the skirmisher character and reports Success in the same update.
 */
namespace Oblelin.Game.AI
{
    public class CancelSuicide : CharacterAction<SkirmisherCharacterLogic>
    {
        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            Character.CancelSuicide();
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
    }
}

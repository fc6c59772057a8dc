/*
 * Sets the shared attraction point to null and succeeds in the same update.
 */
namespace Oblelin.Game.AI
{
    public class ClearAttractionPoint : BehaviorDesigner.Runtime.Tasks.Action
    {
        [UnityEngine.SerializeField] private SharedAttractionPoint m_attractionPoint;
        
        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            m_attractionPoint.Value = null;
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
    }
}

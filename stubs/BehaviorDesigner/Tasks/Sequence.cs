// Stand-in for BehaviorDesigner.Runtime.Tasks.Sequence: runs its children in order until one fails.
namespace BehaviorDesigner.Runtime.Tasks
{
    public class Sequence : Composite
    {
        public override bool CanExecute()
        {
            return m_ChildIndex < m_Children.Count && m_LastChildStatus != TaskStatus.Failure;
        }

        internal override TaskStatus Finish(TaskStatus lastChildStatus)
        {
            return lastChildStatus == TaskStatus.Failure ? TaskStatus.Failure : TaskStatus.Success;
        }
    }
}

// Stand-in for BehaviorDesigner.Runtime.Tasks.Selector: runs its children in order until one succeeds.
namespace BehaviorDesigner.Runtime.Tasks
{
    public class Selector : Composite
    {
        public override bool CanExecute()
        {
            return m_ChildIndex < m_Children.Count && m_LastChildStatus != TaskStatus.Success;
        }

        internal override TaskStatus Finish(TaskStatus lastChildStatus)
        {
            return lastChildStatus == TaskStatus.Success ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}

// Stand-in for BehaviorDesigner.Runtime.Tasks.Composite: a parent task over several children.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Composite : ParentTask
    {
    }
}

// Stand-in for BehaviorDesigner.Runtime.Tasks.Decorator: a parent task wrapping one child.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Decorator : ParentTask
    {
    }
}

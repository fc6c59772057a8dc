// Stand-in for BehaviorDesigner.Runtime.Tasks.Conditional: a leaf task that checks something.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Conditional : Task
    {
    }
}

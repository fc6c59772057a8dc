// Stand-in for BehaviorDesigner.Runtime.Tasks.TaskStatus: the result of one run of a task.
namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }
}

// Stand-in for BehaviorDesigner.Runtime.BehaviorTree: the component that runs a behaviour tree on its GameObject.
namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : Behavior
    {
    }
}

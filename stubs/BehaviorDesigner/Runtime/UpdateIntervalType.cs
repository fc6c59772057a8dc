// Stand-in for BehaviorDesigner.Runtime.UpdateIntervalType: how often the BehaviorManager ticks the trees.
namespace BehaviorDesigner.Runtime
{
    public enum UpdateIntervalType
    {
        EveryFrame,
        SpecifySeconds,
        Manual
    }
}

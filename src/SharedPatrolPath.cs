/*
 * Lets Behavior Designer tasks share a PatrolPath, wrapping values implicitly.
 */
using BehaviorDesigner.Runtime;

public class SharedPatrolPath : SharedVariable<PatrolPath>
{
    public static implicit operator SharedPatrolPath(PatrolPath value) { return new SharedPatrolPath { mValue = value }; }
}

/*
 * Lets Behavior Designer tasks share a CoverSpace, wrapping values implicitly.
 */
using BehaviorDesigner.Runtime;

public class SharedCoverSpace : SharedVariable<CoverSpace>
{
    public static implicit operator SharedCoverSpace(CoverSpace value) { return new SharedCoverSpace { mValue = value }; }
}

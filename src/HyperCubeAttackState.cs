/// <summary>
/// The two attack patterns, slam and sweep, as a HyperCube state.
/// </summary>
public enum HyperCubeAttackState
{
    Slam,
    Sweep
}

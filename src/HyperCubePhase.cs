/// <summary>
/// The three phases of a HyperCube, numbered zero to two.
/// </summary>
public enum HyperCubePhase
{
    Phase0,
    Phase1,
    Phase2
}

/// <summary>
/// The two behaviour states of a mini HyperCube: chase and barrage.
/// </summary>
public enum HyperCubeMiniState
{
    Chase,
    Barrage,
}

/// <summary>
/// The two Transition values sit between behaviours. Code that switches on this enum must handle
/// them as well as Slam and Sweep.
/// </summary>
public enum TentacleBehaviour
{
    Slam,
    Sweep,
    TransitionToSlam,
    TransitionToSweep
}

/// <summary>
/// Direction of a tentacle attack. This is separate from TentacleSweepDirection, which also has an
/// Idle state.
/// </summary>
public enum TentacleDirection
{
    Left,
    Right,
    Down,
    Up
}

/// <summary>
/// Idle is ordinal 0, so a default value means no sweep.
/// </summary>
public enum TentacleSweepDirection
{
    Idle,
    Left,
    Right
}

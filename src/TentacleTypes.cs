/// <summary>
/// Idle is ordinal 0, so a default value means no behaviour. The two Transition values sit
/// between behaviours. Code that switches on this enum must handle them as well as Slam and Sweep.
/// </summary>
public enum TentacleBehaviour
{
    Idle,
    Slam,
    Sweep,
    TransitionToSlam,
    TransitionToSweep
}

/// <summary>
/// Direction of a tentacle attack, separate from TentacleSweepDirection. Idle is ordinal 0, so a
/// default value means no movement.
/// </summary>
public enum TentacleDirection
{
    Idle,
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

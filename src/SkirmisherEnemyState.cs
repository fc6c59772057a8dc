/// <summary>
/// Skirmisher enemy states: Chasing, the zero default, DetonateTargetting and DetonateCharging.
/// </summary>
public enum SkirmisherEnemyState
{
    Chasing,
    DetonateTargetting,
    DetonateCharging,
}

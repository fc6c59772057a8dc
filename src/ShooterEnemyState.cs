/// <summary>
/// Shooter enemy states; Chasing is the only one and the default.
/// </summary>
public enum ShooterEnemyState
{
    Chasing,
}

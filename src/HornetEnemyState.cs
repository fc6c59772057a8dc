/// <summary>
/// Two states; Flying is 0, the default value.
/// </summary>
public enum HornetEnemyState
{
    Flying,
    DiveAttacking,
}

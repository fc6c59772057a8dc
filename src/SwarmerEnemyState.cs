/// <summary>
/// States of a swarmer enemy; Idle is 0, so the default is idle.
/// </summary>
public enum SwarmerEnemyState
{
    Idle,
    Chasing
}
